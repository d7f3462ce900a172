/*
 * Declares a layer enum with one member fixed at 8 and shared delegate types; account callbacks
 * take a string, while network, team and character callbacks take a success flag.
 */
using UnityEngine;

public enum GameLayers {
    TargetLayer = 8
}

public delegate void FuncObject (object val);
public delegate void FuncString (string val);
public delegate void FuncInt (int val);
public delegate void FuncBool (bool val);
public delegate void FuncGameObject (GameObject val);
public delegate void Func();

public delegate void ButtonCallback();

public delegate void AccountCallback (string data);
public delegate void NetworkManagerCallback (bool success);

public delegate void TeamSelectCallback (bool success);
public delegate void CharSelectCallback (bool success);
