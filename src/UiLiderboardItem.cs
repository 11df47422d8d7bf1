using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UiLiderboardItem : MonoBehaviour
{
    [SerializeField]
    private Texture noLogoTexture;
    [SerializeField]
    private RawImage photoRawImage;
    [SerializeField]
    private Text positionText;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text scoreText;


    public void Set(string position, string name, string photoUrl, string score, bool isPlayer = false)
    {
        // Positions of one or two characters get four trailing spaces so they line up. Three
        // characters or more, such as 100, are left as they are.
        if (position.Length <= 2) // 100 и далее расстонавка сдвигает влево.
        {
            position += "    ";
        }

        positionText.text = position;
        nameText.text = name;
        scoreText.text = score;

        // The player's row is gold (242, 183, 32). Other rows are set back to white, which clears
        // a highlight if Set runs again.
        if (isPlayer)
        {
            positionText.color = scoreText.color = nameText.color = new Color32(242, 183, 32, 255);
        } else
        {
            positionText.color = scoreText.color = nameText.color = Color.white;
        }

        // A null or empty URL shows noLogoTexture instead of starting a download. A download
        // still running for an earlier Set is stopped, so it cannot overwrite this photo.
        StopAllCoroutines();
        if (!String.IsNullOrEmpty(photoUrl))
        {
            StartCoroutine(LoadPhoto(photoUrl));
        } else
        {
            photoRawImage.texture = noLogoTexture;
        }
    }


    /// <summary>
    /// The photo keeps its previous texture until the download finishes; a failed one shows
    /// noLogoTexture.
    /// </summary>
    private IEnumerator LoadPhoto(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        photoRawImage.texture = String.IsNullOrEmpty(www.error) ? www.texture : noLogoTexture;
        www.Dispose();
    }
}
