/*
 * Fades a translucent backdrop behind a dialog in and out and sets the dialog's message text.
 * SetVisible starts the fade in the chosen direction. Update then moves the backdrop's alpha by 5
 * per second, up toward 0.6 when showing or down to zero when hiding. SetMessage writes into the
 * label's tk2dTextMesh.
 */
using UnityEngine;

public class DialogScreenScript : MonoBehaviour {
    public Transform messageLabel;
    public SpriteRenderer darkBackround;

    public bool animating =  false;
    private bool visible = false;

    private void Awake () {
        darkBackround.transform.position = new Vector3 (0f, 0f, 20f);
        darkBackround.color = new Color (1f, 1f, 1f, 0f);
        darkBackround.enabled = false;
    }

    private void Update () {
        if (animating) {
            if (visible) {
                // Alpha is checked before it is raised, so it can end a frame above 0.6: 0.58 plus
                // 5 × 0.016 gives 0.66.
                if (darkBackround.color.a < 0.6f) {
                    float alpha = darkBackround.color.a + Time.deltaTime * 5f;
                    darkBackround.color = new Color (1f, 1f, 1f, alpha);
                }   
            }
            if (!visible) {
                if (darkBackround.color.a > 0) {
                    float alpha = darkBackround.color.a - Time.deltaTime * 5f;
                    // Clamping to zero and disabling the renderer stops a fully faded backdrop
                    // from being drawn.
                    if (alpha < 0f) {
                        darkBackround.color = new Color (1f, 1f, 1f, 0f);
                        darkBackround.enabled = false;
                    }
                    else
                        darkBackround.color = new Color (1f, 1f, 1f, alpha);
                }
            }

        }
    }

    public void SetMessage (string _text) {
        messageLabel.GetComponent<tk2dTextMesh> ().text = _text;
    }

    public void SetVisible (bool _visible) {
        animating = true;
        visible = _visible;
        // Only showing enables the renderer here; when hiding, the renderer stays on until Update
        // has faded alpha to zero.
        if (visible)
            darkBackround.enabled = true;
    }
}
