/*
 * Holds a damage amount and an at-once flag set in the Unity inspector, exposed read-only through
 * Damage and AtOnce.
 */
using UnityEngine;

public class VIPDamager : MonoBehaviour
{
    [SerializeField]
    private float _damage;
    [SerializeField]
    private bool _atOnce;

    public float Damage
    {
        get { return _damage; }
    }

    public bool AtOnce
    {
        get { return _atOnce; }
    }

    public void OnKill()
    {
        if (!AtOnce)
        {
        }
    }

    public void DamageVIP()
    {
    }
}
