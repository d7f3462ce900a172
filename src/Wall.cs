/*
 * A MonoBehaviour whose Start and Update add no behavior of their own.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{

    void Start()
    {

    }


    void Update()
    {

    }
}
