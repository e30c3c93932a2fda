/*
 * Acts only on colliders whose layer is in mask and that carry a BaseCharacter, then passes that
 * character to the subclass's TriggerEnter.
 */
using UnityEngine;

public abstract class BaseCharacterTrigger : MonoBehaviour
{
    public LayerMask mask;

    protected abstract void TriggerEnter(BaseCharacter ch);

    protected void OnTriggerEnter(Collider other) 
    {
        if ((1 << other.gameObject.layer & mask) != 0) 
        {
            var ch = other.gameObject.GetComponent<BaseCharacter>();
            if(ch != null) 
            {
                TriggerEnter(ch);
            }
        }
    }
}
