/*
 * Each public method opens one inspector-set URL string through Application.OpenURL, and
 * ClosePanel deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeeshirtManager : MonoBehaviour
{
	[Header(" Links ")]
	public string teeshirtLink;
	public string tanktopLink;
	public string mugLink;
	public string phoneCaseLink;

	public void OpenTeeshirtLink() {
		Application.OpenURL(teeshirtLink);
	}

	public void OpenTanktopLink() {
		Application.OpenURL(tanktopLink);
	}

	public void OpenMugLink() {
		Application.OpenURL(mugLink);
	}

	public void OpenPhoneCaseLink() {
		Application.OpenURL(phoneCaseLink);
	}

	public void ClosePanel() {
		gameObject.SetActive(false);
	}
}
