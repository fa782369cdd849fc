/*
 * Keeps per-type queues of reusable GameObjects for bullets, pickups, effects, blood effects,
 * unique attacks and UI, fills them in Awake and lives across scene loads. Each GetObj_ call goes
 * through GetObjFromPoolList, places and orients the object, records it in that type's
 * listObjOnScene and activates it. ObjectDisableBackToList deactivates an object, parks it under
 * holder and re-queues it one frame later. OnSceneChange walks every listObjOnScene to reclaim
 * what is still out, then clears those lists. Every Get returns null while the SceneController
 * reports a scene transition, so callers must handle a null result.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class ObjectPoolController : MonoBehaviour
{
	[Header("Child")]
	[SerializeField] private GameObject holder;
	[Header("Bullet")]
	[SerializeField] private BulletTypes_ObjectPoolItem_Dictionary dicPool_bullets;
	[Header("Pickup")]
	[SerializeField] private PickupTypes_ObjectPoolItem_Dictionary dicPool_pickups;
	[Header("Effect")]
	[SerializeField] private EffectType_ObjectPoolItem_Dictionary dicPool_effects;
	[Header("Effect - Blood")]
	[SerializeField] private BloodEffectType_ObjectPoolItem_Dictionary dicPool_bloods;
	[Header("Unique Attack")]
	[SerializeField] private UniqueAttackType_ObjectPoolItem_Dictionary dicPool_uniqueAttacks;
	[Header("UI")]
	[SerializeField] private ObjPool_UIType_ObjectPoolItem_Dictionary dicPool_UI;

	/// <summary>
	/// Found lazily by SetReferences on the first Get call and cached from then on.
	/// </summary>
	SceneController sceneController;
	


	public void Awake()
	{
		// The controller and its pooled children persist across scene loads, which is why
		// OnSceneChange has to reclaim objects left out in the scene.
		DontDestroyOnLoad(gameObject);


		// 총알 초기화
		foreach (BulletTypes key in dicPool_bullets.Keys)
		{
			if(dicPool_bullets.ContainsKey(key)) { CreatePoolItemList(dicPool_bullets[key]); }

		}

		// 아이템 초기화
		foreach (PickupTypes key in dicPool_pickups.Keys)
		{
			if (dicPool_pickups.ContainsKey(key)) { CreatePoolItemList(dicPool_pickups[key]); }

		}

		// 이펙트 초기화
		foreach (EffectType key in dicPool_effects.Keys)
		{
			if (dicPool_effects.ContainsKey(key)) { CreatePoolItemList(dicPool_effects[key]); }

		}

		// 이펙트_피 초기화
		foreach (BloodEffectType key in dicPool_bloods.Keys)
		{
			if (dicPool_bloods.ContainsKey(key)) { CreatePoolItemList(dicPool_bloods[key]); }

		}

		// 유니크 무기 초기화
		foreach (UniqueAttackType key in dicPool_uniqueAttacks.Keys)
		{
			if (dicPool_uniqueAttacks.ContainsKey(key)) { CreatePoolItemList(dicPool_uniqueAttacks[key]); }
		}
		// UI 초기화
		foreach (ObjPool_UIType key in dicPool_UI.Keys)
		{
			if (dicPool_UI.ContainsKey(key)) { CreatePoolItemList(dicPool_UI[key]); }

		}

	}

	private void SetReferences()
	{
		// Once the reference is cached the tag lookup is skipped; until then it needs an object
		// tagged MainCameraParent that carries a SceneController.
		if (sceneController != null) { return; }

		GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
		sceneController = cameraParent.GetComponent<SceneController>();
	}

	#region Get
	private void CreatePoolItemList(ObjectPoolItem poolItem)
	{
		// Instances get the suffixes _0 to _(count-1); a count of 2 on a prefab named Shell gives
		// "Shell(Clone)_0" and "Shell(Clone)_1".
		for (int i = 0; i < poolItem.initialPoolItemCount; i++)
		{
			GameObject obj = Instantiate(poolItem.prefab, holder.transform);
			obj.name += "_" + i;
			poolItem.listPool.Enqueue(obj);
		}
	}

	public GameObject GetObj_Bullet(BulletTypes objType, float posX = 400f, float posY = 400f)
	{
		SetReferences();
		// Checked before anything is dequeued, so during a transition no pooled object is
		// consumed.
		if (sceneController.onSceneTransition) return null;

		GameObject returnObj = null;
		if (dicPool_bullets.ContainsKey(objType))
		{
			returnObj = GetObjFromPoolList(dicPool_bullets[objType]);
		}
		// Detaching from holder makes the world position set next absolute; every Get method does
		// this before positioning.
		returnObj.transform.SetParent(null);
		returnObj.transform.position = new Vector3(posX, posY, -2.05f);
		if (objType == BulletTypes.Shell_Pistol)
		{
			// Random.Range with int arguments excludes the upper bound, so the shell gets a
			// whole-degree z rotation from 45 to 314.
			returnObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, UnityEngine.Random.Range(45, 315)));
		}

		// Bullets returned through ObjectDisableBackToList stay in listObjOnScene, so this check
		// keeps a reused object from being listed twice.
		if (dicPool_bullets[objType].listObjOnScene.Contains(returnObj) == false)
		{
			dicPool_bullets[objType].listObjOnScene.Add(returnObj);
		}
		returnObj.SetActive(true);

		return returnObj;
	}
	public GameObject GetObj_Pickup(PickupTypes objType, Vector3 pos)
	{
		SetReferences();
		if (sceneController.onSceneTransition) return null;

		GameObject returnObj = null;
		if (dicPool_pickups.ContainsKey(objType))
		{
			returnObj = GetObjFromPoolList(dicPool_pickups[objType]);
		}
		returnObj.transform.SetParent(null);
		float posZ = pos.z;
		// Adds 0.1 to z for ItemBox, and x is jittered by up to 0.51 either way; pos (2, 1, 0) for
		// an ItemBox can become (2.3, 1, 0.1).
		if (objType == PickupTypes.ItemBox) posZ += 0.1f;
		pos = new Vector3(pos.x + UnityEngine.Random.Range(-0.51f, 0.51f), pos.y, posZ);
		returnObj.transform.position = pos;

		if (dicPool_pickups[objType].listObjOnScene.Contains(returnObj) == false)
		{
			dicPool_pickups[objType].listObjOnScene.Add(returnObj);
		}
		returnObj.SetActive(true);

		return returnObj;
	}

	public GameObject GetObj_Effect(EffectType objType, int direction = 1, float posX = 400f, float posY = 400f, float posZ = 9999f)
	{
		// Uses Vector3.zero for rotation, which the full overload treats as "leave the current
		// rotation", and directionY 1, which keeps y scale positive.
		return GetObj_Effect(objType, direction, posX, posY, posZ, Vector3.zero, 1);
	}
	public GameObject GetObj_Effect(EffectType objType, int direction, float posX, float posY, float posZ, Vector3 rotation, int directionY)
	{
		SetReferences();
		if (sceneController.onSceneTransition) return null;

		GameObject returnObj = null;
		if (dicPool_effects.ContainsKey(objType))
		{
			returnObj = GetObjFromPoolList(dicPool_effects[objType]);
		}
		returnObj.transform.SetParent(null);
		// 9999 is the default that means no z was given; assigning a Vector2 sets z to 0.
		if (posZ == 9999f)
		{
			returnObj.transform.position = new Vector2(posX, posY);
		}
		else
		{
			returnObj.transform.position = new Vector3(posX, posY, posZ);
		}

		// Mirrors the object horizontally so the sign of scale.x matches direction: direction -1
		// with scale.x 2 becomes -2, and direction 0 never flips.
		if (direction > 0 && returnObj.transform.localScale.x < 0 || direction < 0 && returnObj.transform.localScale.x > 0)
		{
			returnObj.transform.localScale = new Vector3(returnObj.transform.localScale.x * -1, returnObj.transform.localScale.y, returnObj.transform.localScale.z);
		}


		if (directionY > 0 && returnObj.transform.localScale.y < 0 || directionY < 0 && returnObj.transform.localScale.y > 0)
		{
			returnObj.transform.localScale = new Vector3(returnObj.transform.localScale.x, returnObj.transform.localScale.y * -1, returnObj.transform.localScale.z);
		}

		// A reused object keeps whatever euler angles it had last time when rotation is zero.
		if (rotation != Vector3.zero)
		{
			returnObj.transform.eulerAngles = rotation;
		}

		if (dicPool_effects[objType].listObjOnScene.Contains(returnObj) == false)
		{
			dicPool_effects[objType].listObjOnScene.Add(returnObj);
		}
		returnObj.SetActive(true);

		return returnObj;
	}
	public GameObject GetObj_Blood(BloodEffectType objType, int direction, float posX, float posY, Quaternion rotation)
	{
		float posZ = 0f;
		// Only the two particle types are placed at z -6; every other blood type goes to z 0.
		if (objType == BloodEffectType.Particle180 || objType == BloodEffectType.Particle360)
			posZ = -6f;
		return GetObj_Blood(objType, direction, new Vector3(posX, posY, posZ), rotation);
	}
	public GameObject GetObj_Blood(BloodEffectType objType, int direction, Vector3 pos, Quaternion rotation)
	{
		SetReferences();
		if (sceneController.onSceneTransition) return null;

		GameObject returnObj = null;
		if (dicPool_bloods.ContainsKey(objType))
		{
			returnObj = GetObjFromPoolList(dicPool_bloods[objType]);
		}
		returnObj.transform.SetParent(null);
		returnObj.transform.position = pos;
		returnObj.transform.rotation = rotation;
		if (direction > 0 && returnObj.transform.localScale.x < 0 || direction < 0 && returnObj.transform.localScale.x > 0)
		{
			returnObj.transform.localScale = new Vector3(returnObj.transform.localScale.x * -1, returnObj.transform.localScale.y, returnObj.transform.localScale.z);
		}

		if (dicPool_bloods[objType].listObjOnScene.Contains(returnObj) == false)
		{
			dicPool_bloods[objType].listObjOnScene.Add(returnObj);
		}
		returnObj.SetActive(true);

		return returnObj;
	}


	public GameObject GetObj_UniqueAttack(UniqueAttackType objType, int direction, float posX, float posY)
	{
		float posZ = -2f;
		return GetObj_UniqueAttack(objType, direction, new Vector3(posX, posY, posZ));
	}
	public GameObject GetObj_UniqueAttack(UniqueAttackType objType, int direction, Vector3 pos)
	{
		SetReferences();
		if (sceneController.onSceneTransition) return null;

		GameObject returnObj = null;
		if (dicPool_uniqueAttacks.ContainsKey(objType))
		{
			returnObj = GetObjFromPoolList(dicPool_uniqueAttacks[objType]);
		}
		returnObj.transform.SetParent(null);
		returnObj.transform.position = pos;
		// Rotation is reset to identity because a pooled object may come back rotated from earlier
		// use.
		returnObj.transform.rotation = Quaternion.identity;
		if (direction > 0 && returnObj.transform.localScale.x < 0 || direction < 0 && returnObj.transform.localScale.x > 0)
		{
			returnObj.transform.localScale = new Vector3(returnObj.transform.localScale.x * -1, returnObj.transform.localScale.y, returnObj.transform.localScale.z);
		}

		if (dicPool_uniqueAttacks[objType].listObjOnScene.Contains(returnObj) == false)
		{
			dicPool_uniqueAttacks[objType].listObjOnScene.Add(returnObj);
		}
		returnObj.SetActive(true);

		return returnObj;
	}


	public GameObject GetObj_UI(ObjPool_UIType objType, int direction, float posX, float posY)
	{
		float posZ = -2f;
		return GetObj_UI(objType, direction, new Vector3(posX, posY, posZ));
	}
	public GameObject GetObj_UI(ObjPool_UIType objType, int direction, Vector3 pos)
	{
		SetReferences();
		if (sceneController.onSceneTransition) return null;

		GameObject returnObj = null;
		if (dicPool_UI.ContainsKey(objType))
		{
			returnObj = GetObjFromPoolList(dicPool_UI[objType]);
		}
		returnObj.transform.SetParent(null);
		// Every UI type except TextItem_Combo is reparented under the world canvas layer; position
		// is assigned after reparenting, so pos stays the world position.
		if (objType != ObjPool_UIType.TextItem_Combo)
			returnObj.transform.parent = sceneController.worldCanvas.transformLayer;
		returnObj.transform.position = pos;
		returnObj.transform.rotation = Quaternion.identity;
		if (direction > 0 && returnObj.transform.localScale.x < 0 || direction < 0 && returnObj.transform.localScale.x > 0)
		{
			returnObj.transform.localScale = new Vector3(returnObj.transform.localScale.x * -1, returnObj.transform.localScale.y, returnObj.transform.localScale.z);
		}

		if (dicPool_UI[objType].listObjOnScene.Contains(returnObj) == false)
		{
			dicPool_UI[objType].listObjOnScene.Add(returnObj);
		}
		returnObj.SetActive(true);

		return returnObj;
	}


	/// <summary>
	/// Dequeues until it finds a live object, creating a new instance once the queue is empty.
	/// Queued entries that were destroyed compare equal to null in Unity and are skipped. Extra
	/// instances are parented to this controller's own transform, not holder, and get no name
	/// suffix. Any exception is logged and whatever returnObj held, possibly null, is returned.
	/// </summary>
	private GameObject GetObjFromPoolList(ObjectPoolItem poolItem)
	{
		GameObject returnObj = null;
		try
		{
			do
			{
				if (poolItem.listPool.Count > 0)
				{
					returnObj = poolItem.listPool.Dequeue();
				}
				else
				{
					returnObj = Instantiate(poolItem.prefab, transform);
				}
			} while (returnObj == null);
		}
		catch (Exception e)
		{
			Debug.LogError("ERROR: GetObjFromPoolList - " + poolItem.prefab + " - " + returnObj + " - " + e.Message);
		}
		return returnObj;
	}
	#endregion


	#region  Disable
	/// <summary>
	/// Deactivates and parks the object, but does not re-queue it, so it is not handed out again by
	/// a Get call.
	/// </summary>
	public void ObjectDisable(GameObject obj)
	{
		obj.SetActive(false);
		obj.transform.SetParent(holder.transform);
	}
	public void ObjectDisable(GameObject obj, float time)
	{
		StartCoroutine(Coroutine_ObjectDisable(obj, time));
	}

	IEnumerator Coroutine_ObjectDisable(GameObject obj, float time)
	{
		// StartCoroutine runs up to the first yield at once, so with time 0 or less the object is
		// disabled during the ObjectDisable call itself.
		if (time > 0f)
			yield return new WaitForSeconds(time);

		ObjectDisable(obj);
	}

	/// <summary>
	/// Deactivates only: the object keeps its parent and is neither re-queued nor taken out of
	/// listObjOnScene.
	/// </summary>
	public void ObjectDisableWithoutParentChange(GameObject obj)
	{
		obj.SetActive(false);
	}

	public void ObjectDisableBackToList(GameObject obj, BulletTypes type)
	{
		// The activeInHierarchy check means a second call on an already disabled object does
		// nothing, so it cannot be queued twice.
		if (obj.activeInHierarchy)
		{
			obj.SetActive(false);
			obj.transform.SetParent(holder.transform);
			StartCoroutine(Coroutine_BackToList(obj, type));
		}
	}
	IEnumerator Coroutine_BackToList(GameObject obj, BulletTypes type)
	{
		// Waits one frame before queuing, so an object disabled this frame is not handed out again
		// in the same frame.
		yield return null;
		try
		{
			if (dicPool_bullets.ContainsKey(type))
			{
				// Bullets, pickups and effects are only queued here and stay in listObjOnScene
				// until OnSceneChange clears it; blood, unique attack and UI types are also
				// removed from that list.
				dicPool_bullets[type].listPool.Enqueue(obj);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " - " + obj);
		}
	}

	public void ObjectDisableBackToList(GameObject obj, PickupTypes type)
	{
		if (obj.activeInHierarchy)
		{
			obj.SetActive(false);
			obj.transform.SetParent(holder.transform);
			StartCoroutine(Coroutine_BackToList(obj, type));
		}
	}
	IEnumerator Coroutine_BackToList(GameObject obj, PickupTypes type)
	{
		yield return null;
		try
		{
			if (dicPool_pickups.ContainsKey(type))
			{
				dicPool_pickups[type].listPool.Enqueue(obj);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " - " + obj);
		}
	}

	public void ObjectDisableBackToList(GameObject obj, EffectType type)
	{
		// Unlike the other overloads, failures while disabling an effect are caught and logged
		// with the object and type.
		try
		{
			if (obj.activeInHierarchy)
			{
				obj.SetActive(false);
				obj.transform.SetParent(holder.transform);
				StartCoroutine(Coroutine_BackToList(obj, type));
			}
		}
		catch (Exception e)
		{
			Debug.LogError("ERROR: ObjectDisableBackToList - " + obj + " - " + type + " - " + e.Message);
		}
	}
	IEnumerator Coroutine_BackToList(GameObject obj, EffectType type)
	{
		yield return null;
		try
		{
			if (dicPool_effects.ContainsKey(type))
			{
				dicPool_effects[type].listPool.Enqueue(obj);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " - " + obj);
		}
	}


	public void ObjectDisableBackToList(GameObject obj, BloodEffectType type)
	{
		if (obj.activeInHierarchy)
		{
			obj.SetActive(false);
			obj.transform.SetParent(holder.transform);
			StartCoroutine(Coroutine_BackToList(obj, type));
		}
	}
	IEnumerator Coroutine_BackToList(GameObject obj, BloodEffectType type)
	{
		yield return null;
		try
		{
			if (dicPool_bloods.ContainsKey(type))
			{
				dicPool_bloods[type].listPool.Enqueue(obj);
				dicPool_bloods[type].listObjOnScene.Remove(obj);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " - " + obj);
		}
	}
	public void ObjectDisableBackToList(GameObject obj, UniqueAttackType type)
	{
		if (obj.activeInHierarchy)
		{
			obj.SetActive(false);
			obj.transform.SetParent(holder.transform);
			StartCoroutine(Coroutine_BackToList(obj, type));
		}
	}
	IEnumerator Coroutine_BackToList(GameObject obj, UniqueAttackType type)
	{
		yield return null;
		try
		{
			if (dicPool_uniqueAttacks.ContainsKey(type))
			{
				dicPool_uniqueAttacks[type].listPool.Enqueue(obj);
				dicPool_uniqueAttacks[type].listObjOnScene.Remove(obj);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " - " + obj);
		}
	}

	public void ObjectDisableBackToList(GameObject obj, ObjPool_UIType type)
	{
		if (obj.activeInHierarchy)
		{
			obj.SetActive(false);
			obj.transform.SetParent(holder.transform);
			StartCoroutine(Coroutine_BackToList(obj, type));
		}
	}
	IEnumerator Coroutine_BackToList(GameObject obj, ObjPool_UIType type)
	{
		yield return null;
		try
		{
			if (dicPool_UI.ContainsKey(type))
			{
				dicPool_UI[type].listPool.Enqueue(obj);
				dicPool_UI[type].listObjOnScene.Remove(obj);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + " - " + obj);
		}
	}
	#endregion




	/// <summary>
	/// Bullets and pickups are disabled and re-queued here directly. Effects, blood effects and UI
	/// items are handed to their EffectAnimation or ObjPool_UI component's ToObjectPool. Unique
	/// attacks are handed to VenomDodgeAttack.BackToObjPool only for the VenomDodge key. Each
	/// listObjOnScene is cleared afterwards, whether or not its objects were reclaimed.
	/// </summary>
	public void OnSceneChange()
	{
		foreach (BulletTypes key in dicPool_bullets.Keys)
		{
			foreach (GameObject obj in dicPool_bullets[key].listObjOnScene)
			{
				if (obj == null) continue;
				// BeforeDestroy runs only on objects that have a Bullet component; the object is
				// returned to the pool either way.
				Bullet b = obj.GetComponent<Bullet>();
				if (b != null)
				{
					b.BeforeDestroy();
				}
				ObjectDisableBackToList(obj, key);
			}
			dicPool_bullets[key].listObjOnScene.Clear();

		}
		foreach (PickupTypes key in dicPool_pickups.Keys)
		{
			foreach (GameObject obj in dicPool_pickups[key].listObjOnScene)
			{
				// Inactive pickups are skipped, and each active one must have a Pickup component
				// on itself or a child, because the result is used without a null check.
				if (obj == null || !obj.activeInHierarchy) continue;
				obj.GetComponentInChildren<Pickup>().BeforeDestroyPickup();
				ObjectDisableBackToList(obj, key);
			}
			dicPool_pickups[key].listObjOnScene.Clear();

		}
		foreach (EffectType key in dicPool_effects.Keys)
		{
			foreach (GameObject obj in dicPool_effects[key].listObjOnScene)
			{
				if (obj == null) continue;
				EffectAnimation effectAnim = obj.GetComponent<EffectAnimation>();
				if (effectAnim != null)
				{
					effectAnim.ToObjectPool();
				}
			}
			dicPool_effects[key].listObjOnScene.Clear();

		}
		foreach (BloodEffectType key in dicPool_bloods.Keys)
		{
			foreach (GameObject obj in dicPool_bloods[key].listObjOnScene)
			{
				if (obj == null) continue;
				EffectAnimation effectAnim = obj.GetComponent<EffectAnimation>();
				if (effectAnim != null)
				{
					effectAnim.ToObjectPool();
				}
			}
			dicPool_bloods[key].listObjOnScene.Clear();

		}
		foreach (UniqueAttackType key in dicPool_uniqueAttacks.Keys)
		{
			foreach (GameObject obj in dicPool_uniqueAttacks[key].listObjOnScene)
			{
				if (obj == null) continue;

				// Only VenomDodge objects get a return call; objects of other unique attack types
				// are just dropped from the list by the Clear below.
				if (key == UniqueAttackType.VenomDodge)
				{
					VenomDodgeAttack venomAttack = obj.GetComponent<VenomDodgeAttack>();
					if (venomAttack != null)
					{
						venomAttack.BackToObjPool();
					}
				}
			}
			dicPool_uniqueAttacks[key].listObjOnScene.Clear();

		}
		foreach (ObjPool_UIType key in dicPool_UI.Keys)
		{
			foreach (GameObject obj in dicPool_UI[key].listObjOnScene)
			{
				if (obj == null) continue;
				ObjPool_UI uiItem = obj.GetComponent<ObjPool_UI>();
				if (uiItem != null)
				{
					uiItem.ToObjectPool();
				}
			}
			dicPool_UI[key].listObjOnScene.Clear();
		}
	}
}
