/*
 * Lets the player pick a trail from buttons that are this object's children. Child i,
 * trailSprites[i] and trailMaterials[i] are matched by index. Start sizes the button array, fills
 * it, attaches one click handler per button and sets the button icons, in that order. A click
 * applies the matching material and, if the button has a Trail_Shop, turns the particle trail on
 * or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trails_Shop_Manager : MonoBehaviour
{
    [Header(" Trail ")]
    public TrailRenderer trailRenderer;
    public ParticleSystem trailParticles;

    [Header(" Sprites ")]
    public Sprite[] trailSprites;

    [Header(" Buttons ")]
    Button[] trailButtons;

    [Header(" Trail Materials ")]
    public Material[] trailMaterials;

    [Header(" Effects ")]
    public UIParticleSystem purchaseParticles;
    public AudioSource purchaseSound;

    // Use this for initialization
    void Start()
    {
        // Created before StoreButtons, which writes into it by child index.
        trailButtons = new Button[transform.childCount];
        StoreButtons();
        AddListeners();
        LoadValues();
    }

    void StoreButtons()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            trailButtons[i] = transform.GetChild(i).GetComponent<Button>() != null ? transform.GetChild(i).GetComponent<Button>() : null;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void AddListeners()
    {
        int i = 0;
        foreach (Button b in trailButtons)
        {
            // Each lambda captures its own copy of the index, so the button at position 2 calls
            // SetTrail(2) rather than the final value of i.
            int k = i;
            b.onClick.AddListener(() => SetTrail(k));

            i++;
        }
    }

    void SetTrail(int trailIndex)
    {
        trailRenderer.material = trailMaterials[trailIndex];

        // Buttons without Trail_Shop change only the trail material and leave the particles as
        // they were.
        if(trailButtons[trailIndex].GetComponent<Trail_Shop>() != null)
        {
            if (trailButtons[trailIndex].GetComponent<Trail_Shop>().hasParticles == true)
            {
                trailParticles.gameObject.SetActive(true);
                trailParticles.GetComponent<ParticleSystemRenderer>().material = trailButtons[trailIndex].GetComponent<Trail_Shop>().particleMaterial;
            }
            else
                trailParticles.gameObject.SetActive(false);            
        }
    }

    void WatchVideoForTrail(int trailIndex)
    {

    }

    void LoadValues()
    {
        for (int i = 0; i < trailButtons.Length; i++)
        {
            // Only buttons with more than one child get an icon, which goes into their first
            // child's Image.
            if (trailButtons[i].transform.childCount > 1)
                trailButtons[i].transform.GetChild(0).GetComponent<Image>().sprite = trailSprites[i];
        }
    }

}
