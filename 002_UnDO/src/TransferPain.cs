/*
 * Forwards every hit the source takes to destination as the same WeaponHit object. It is wired
 * only when both are set at Start, and unwired in OnDestroy.
 */
using UnityEngine;

public class TransferPain : MonoBehaviour {

    public BaseCharacter source;
    public BaseCharacter destination;

	void Start () {
        if (source != null && destination != null)
        {
            source.DamageEvent += DoPain;
        }
	}


    private void DoPain(BaseCharacter baseCharacter, UnDO.WeaponHit hit)
    {
        if ( destination != null )
        {
            destination.DoDamage(hit);
        }
    }

    private void OnDestroy()
    {
        if (source != null)
        {
            source.DamageEvent -= DoPain;
        }
    }
}
