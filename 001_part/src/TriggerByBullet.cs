/*
 * The first time a matching bullet enters on layer 9 or 12, starts its listed enable/disable
 * coroutines, invokes its UnityEvent and disables its collider. A bulletType of Empty switches
 * matching to membership in listBulletTypes; any other value needs an exact match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerByBullet : Trigger
{
    [SerializeField] private BulletTypes bulletType;

    //if using a list instead
    [SerializeField] private List<BulletTypes> listBulletTypes;

    public List<ObjWithValue> enabledObjList;
    public List<ObjWithValue> disabledObjList;

    public UnityEvent TriggerFunctions;

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.layer != 9 && _coll.gameObject.layer != 12)
            return;

        Bullet bullet = _coll.GetComponent<Bullet>();

        if (bulletType == BulletTypes.Empty)
        {
            if (!listBulletTypes.Contains(bullet.bulletType))
                return;
        }
        else
        {
            if (bulletType != bullet.bulletType)
                return;
        }

        enterTimes++;

        if (enterTimes <= 1)
        {
            //enables disables obj listed
            TriggerEvents();

            coll.enabled = false;
        }

        // A Boomerang_Lesser bullet is destroyed on every matching entry, whether or not this
        // entry fired the events.
        if (bullet.bulletType == BulletTypes.Boomerang_Lesser)
            bullet.Destroy();
    }

    /// <summary>
    /// Each entry's object and value go to the inherited EnableObj or DisableObj coroutine. The
    /// UnityEvent is invoked right after they start, without waiting for them to finish.
    /// </summary>
    private void TriggerEvents()
    {
        foreach (ObjWithValue obj in enabledObjList)
        {
            StartCoroutine(EnableObj(obj.obj, obj.value));
        }

        foreach (ObjWithValue obj in disabledObjList)
        {
            StartCoroutine(DisableObj(obj.obj, obj.value));
        }

        TriggerFunctions.Invoke();
    }
}
