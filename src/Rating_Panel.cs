using UnityEngine;

public class Rating_Panel : MonoBehaviour
{

    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

        public void RateAndroid()
        {
            // Hands the store link to the OS; the game may lose focus.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        }

        public void ClosePanel()
        {
            // Hides the panel and its children until reactivated.
            gameObject.SetActive(false);
        }
}
