/*
 * Base for items held by a character. At Start it resolves the owning BaseCharacter, defaulting to
 * the one on the grandparent transform, and attaches a logger to the owner or, failing that, to
 * itself. When the owner has a SimpleLOD, the item is re-parented onto the named attachment point
 * of the current LOD model, and again on every LodChanged. OnDestroy unsubscribes from LodChanged.
 * Subclasses do their setup in OnStart, which Start calls last, after the owner lookup.
 */
using System;
using UnityEngine;

public class BaseEquipable : MonoBehaviour
{
    public string attachmentName = null;    //name of attach point.  Must be of JointType.Equipment
    public BaseCharacter owner;
    protected PL.Prolog mLogger;

    /// <summary>
    /// Hook for subclasses, called at the end of Start once owner, logger and attachment have been
    /// handled.
    /// </summary>
    protected virtual void OnStart() { }

    public BaseCharacter Owner { get { return owner; } }

	protected void Start ()
    {
        //assuming weapon is 2 childs deep of the owner

        if (owner == null)
        {
            Transform tmpTrans = transform.parent;
            if (tmpTrans != null)
            {
                tmpTrans = tmpTrans.parent;
                if (tmpTrans != null)
                {
                    owner = tmpTrans.gameObject.GetComponent<BaseCharacter>();
                }
            }
        }

        if (owner == null)
        {
            mLogger = PL.Prolog.AttachLogger(gameObject);
            mLogger.Log(PL.Levels.Warn, gameObject + " couldn't find an owner!");
        }
        else
        {
            mLogger = PL.Prolog.AttachLogger(owner.gameObject);
            mLogger.Log(PL.Levels.Fine, gameObject + " using " + owner + " as owner");
        }

        SimpleLOD simpleLod = owner != null ? owner.GetComponent<SimpleLOD>() : null;
        if (simpleLod != null)
        {
            SetAttachment(simpleLod);
            simpleLod.LodChanged += OnLodChanged;
        }

        OnStart();
	}
	
    void OnLodChanged(SimpleLOD lod)
    {
        SetAttachment(lod);
    }

    void OnDestroy()
    {
        // Looks the SimpleLOD up again rather than storing it, so removing the handler depends on
        // owner still being set.
        SimpleLOD simpleLod = owner != null ? owner.GetComponent<SimpleLOD>() : null;
        if (simpleLod != null)
        {
            simpleLod.LodChanged -= OnLodChanged;
        }
    }


    void SetAttachment(SimpleLOD lod)
    {
        // Without an owner or an attachment name nothing moves, and the item keeps its current
        // parent.
        if (null != owner && !String.IsNullOrEmpty(attachmentName))
        {
            Transform attachment = lod.FindTransformOnCurrentLODModel(attachmentName);

            if (null == attachment)
            {
                owner.mLogger.Warn("couldn't find attachment " + attachmentName + " on owner LOD");
            }
            else
            {
                transform.parent = attachment;
                transform.position = attachment.transform.position;
                transform.rotation = attachment.transform.rotation;
                // Activated only after it is attached, so an item that starts inactive appears
                // only once its attachment point is found.
                gameObject.SetActive(true);
                owner.mLogger.Debug( gameObject + " now parented to " + lod.gameObject + " " + attachmentName);
            }

        }
    }

}
