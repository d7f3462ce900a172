/*
 * Turns bullet spawn objects on and off by index. Awake numbers each BulletSpawn by its array slot
 * and deactivates it, so each one stays hidden until Add.
 */
using UnityEngine;

public class SpawnPoints : MonoBehaviour
{
    public BulletSpawn[] bullets;

    void Awake()
    {
        BulletSpawn bullet = null;

        int length = bullets.Length;
        for (int i = 0; i < length; i++)
        {
            bullet = bullets[i];
            bullet.id = i;
            Remove(i);
        }
    }

    public void Add(int id)
    {
        bullets[id].gameObject.SetActive(true);
    }

    public void Remove(int id)
    {
        bullets[id].gameObject.SetActive(false);
    }
}
