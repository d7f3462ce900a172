/*
 * Swaps a TextMesh's text with a slide. ChangeText stores the new text and callback and moves the
 * object down to y -1.1 over half a second. When that ends, it sets the text and slides back to
 * the y saved in Start, then runs the callback once.
 */
using UnityEngine;
using System.Collections;

public class TestSlideAnimation : MonoBehaviour {
    private string text;
    private Vector3 pos;
    private TextMesh txtMesh;
    private Func onComplete;

    void Start () {
        txtMesh = GetComponent<TextMesh>();
        pos = transform.position;
    }
	
    void Update () {
	}

    public void ChangeText(string text, Func callback = null) {
        this.text = text;
        onComplete = callback;

        AnimateDown();
    }

    private void AnimateDown() {
        transform.position = pos;

        Hashtable hash = new Hashtable();

        hash.Add("ease", LeanTweenType.easeInOutCirc);

        hash.Add("onCompleteTarget", this.gameObject);
        // LeanTween finds this handler by its string name on the target object, so renaming
        // DownComplete or UpComplete breaks the chain.
        hash.Add("onComplete", "DownComplete");

        LeanTween.moveY(this.gameObject, -1.1f, 0.5f, hash);
    }

    private void AnimateUp() {
        Hashtable hash = new Hashtable();

        hash.Add("ease", LeanTweenType.easeInOutCirc);

        hash.Add("onCompleteTarget", this.gameObject);
        hash.Add("onComplete", "UpComplete");

        LeanTween.moveY(this.gameObject, pos.y, 0.5f, hash);
    }

    private void DownComplete() {
        txtMesh.text = text;
        AnimateUp();
    }

    private void UpComplete() {
        if (onComplete != null) {
            onComplete();
        }
        onComplete = null;
        transform.position = pos;
    }
}
