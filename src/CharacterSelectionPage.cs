/*
 * Minimal character selection page. Awake takes the shared SmartFox connection, or sends the
 * player to the login scene, and listens for connection loss. FixedUpdate pumps events so that
 * listener can fire. Start spawns the background and wires btn_select to a click sound and
 * SelecetCharacter(0).
 */
using UnityEngine;
using System;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Exceptions;

public class CharacterSelectionPage : MonoBehaviour 
{
    private SmartFox smartFox;
    /// <summary>
    /// Set on application quit, so a connection loss during shutdown does not change the scene.
    /// </summary>
    private bool shuttingDown;

    void OnApplicationQuit()
    {
        shuttingDown = true;
    }
    
    private void Awake()
    {
        // Keeps the app running while unfocused, so FixedUpdate keeps processing network events.
        Application.runInBackground = true;
        if (SmartFoxConnection.IsInitialized)
        {
            smartFox = SmartFoxConnection.Connection;
        }
        else
        {
            SceneController.getInstance().SetScene("login");
            // Returning here avoids adding a listener to a connection that was never set.
            return;
        }
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        Debug.Log("SMARTFOX "+smartFox);
    }

    // Use this for initialization
    void Start () 
    {
        DisplayController dc = DisplayController.GetInstance();
        dc.Instantiate("Light Snow");
        dc.Instantiate("MenuBg");
        
        
        onButtonClick("btn_select", () =>  {
            SfxController.GetInstance().PlaySFX(TypeSFX.CLICK);
            SelecetCharacter(0);
        });
    }

    // Every Unity frame: process incoming SmartFoxServer messages
    void FixedUpdate()
    {
        if (smartFox != null)
        {
            smartFox.ProcessEvents();
        }
    }

    void onButtonClick(string name, ButtonCallback callback)
    {
        var list = GameObject.FindGameObjectsWithTag("Button");
            
        for (var i = 0; i < list.Length; i++) 
        {
            if (list[i].name.CompareTo(name) == 0)
            {
                list[i].GetComponent<Button>().onClick = callback;
            }
        }
    }

    void SelecetCharacter(int charID)
    {
    }

    private void UnregisterSFSSceneCallbacks()
    {
        // Removes every listener on the shared connection, not only the one added in Awake.
        smartFox.RemoveAllEventListeners();
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        UnregisterSFSSceneCallbacks();
        if (!shuttingDown) 
        {
            SceneController.getInstance().SetScene("screens",1f);
        }
    }
}
