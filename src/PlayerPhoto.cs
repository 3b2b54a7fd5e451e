/*
 * Spins a photo placeholder while a player is being looked up, then eases it back upright once
 * SetPhoto supplies the picture; Reset restores the default texture and starts the spin again.
 */
using UnityEngine;

public class PlayerPhoto : MonoBehaviour
{
    public UITexture photo;
    public Transform photoObj;

    public Texture2D defaultTex;
    public Texture2D defaultPhoto;

    private bool finding = true;

    private bool rotating = true;

    void Update()
    {
        if (rotating)
        {
            if (finding)
                photoObj.Rotate(new Vector3(0, 0, Time.deltaTime * 500));
            else
            {
                // Eases the z angle toward 360 and snaps it to zero once it reaches 359. Example:
                // from 300 degrees with a 0.016 second frame, the factor is 0.064 and the angle
                // moves to about 303.8.
                photoObj.localEulerAngles = Vector3.Lerp(photoObj.localEulerAngles, new Vector3(0, 0, 360), Time.deltaTime * 4);
                if (photoObj.localEulerAngles.z >= 359)
                {
                    photoObj.localEulerAngles = Vector3.zero;
                    rotating = false;
                }
            }
        }
    }

    public void SetPhoto(Texture2D tex)
    {
        photo.mainTexture = tex;
        finding = false;
    }

    public void Reset()
    {
        photo.mainTexture = defaultTex;
        rotating = true;
        finding = true;
    }
}
