/*
 * Holds a PlayerData reference; its Start and Update are empty.
 */
using UnityEngine;
using Sfs2X.Entities.Variables;

public class SBSelectionNetwork : MonoBehaviour {

    public PlayerData playerData;

    void Start()
    {

    }

    void Update()
    {

    }
}
