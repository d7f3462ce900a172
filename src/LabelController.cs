/*
 * Tints this object's renderer material with the inspector color once at Start.
 */
using UnityEngine;

public class LabelController : MonoBehaviour 
{
    public Color color = Color.white;
    void Start ()
    {
        renderer.material.color = color;
    }

    void Update () {
	}
}
