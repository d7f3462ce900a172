/*
 * Plain holder for a projectile's id, owner ID and type numbers.
 */
using UnityEngine;

public class BulletData
{
    public int id;
    public int ownerID;
    public int type;

    void Start()
    {

    }


    void Update()
    {

    }
}
