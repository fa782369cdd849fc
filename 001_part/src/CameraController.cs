/*
 * Drives a 2D follow camera and its zoom. Each FixedUpdate eases the camera toward the target
 * position plus an offset. Four border transforms clamp the result, and LateUpdate pins the camera
 * to the target while it falls fast. UpdateOffset mirrors the horizontal offset and starts a flip
 * period that temporarily changes the horizontal follow speed. The zoom coroutines animate
 * sceneScript.main.UnitsSize and share one coroutine handle and one SmoothDamp velocity, so a new
 * zoom replaces a running one. The border methods move the border transforms and keep the previous
 * positions so they can be restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public Camera uiCam;
    public GameObject target;
    public Vector2 speed;
    public float flipSpeed;
    public float flipToNormalSpeed;

    public bool canFlip;
    public bool flipping;
    public float flipCool;
    public Vector2 camTargetDif;
    /// <summary>
    /// Snapshot taken in Awake; ChangeCamTargetDiff_SetToDefault copies it back into camTargetDif.
    /// </summary>
    private Vector2 camTargetDif_Default;
    public Vector2 maxDif;
    public Vector2 minDif;
    public Vector2 maxVelocity;
    public float defaultUnitSize;

    [SerializeField] private Transform borderLeft;
    [SerializeField] private Transform borderRight;
    [SerializeField] private Transform borderUp;
    [SerializeField] private Transform borderBottom;
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Left and right border x saved before widening. Vector2.zero means nothing is saved, so the
    /// restore methods return early, and a saved pair of exactly (0,0) also counts as nothing
    /// saved.
    /// </summary>
    private Vector2 borderXpos = Vector2.zero;
    private Vector2 borderYpos = Vector2.zero;
    /// <summary>
    /// Clamped camera position for the current step. A component of 0 means that axis is not
    /// clamped, and FixedUpdate then uses the target's own coordinate.
    /// </summary>
    private Vector2 borderTargetPos;
    [SerializeField] private Transform borderTarget;
    [SerializeField] private float borderDistanceX;
    [SerializeField] private float borderDistanceY;

    [HideInInspector] public bool fixCam;
    /// <summary>
    /// Set while the target is in free fall; LateUpdate then holds the camera at the fixed gap
    /// posXDif/posYDif from the target.
    /// </summary>
    private bool centerCam = false;

    private float defaultZ;
    private Vector2 lastSpeed;
    /// <summary>
    /// Counts down by one each FixedUpdate while flipping is true.
    /// </summary>
    private float flipCoolCur;
    [HideInInspector] public Vector3 offset;
    /// <summary>
    /// Set at a border to cancel offset, so the clamped position is not shifted again by the facing
    /// offset.
    /// </summary>
    [HideInInspector] public Vector3 offsetBorder;
    private float posXDif;
    private float posYDif;

    private string playerFaceDirection = "";
    private GameObject camTargetDefault;
    private Vector2 camOffsetDefault;

    /// <summary>
    /// SmoothDamp velocity shared by every zoom coroutine, so a replacing zoom starts with the
    /// velocity the stopped one left behind; refVelocity plays the same part for MoveCoroutine.
    /// </summary>
    private float refFloat = 0;
    private Vector3 refVelocity = Vector3.zero;

    private Coroutine zoomCoroutine;

    //UnityAsseets
    [HideInInspector] private SceneController sceneScript;
    [HideInInspector] public Animator anim;
    [HideInInspector] public Shake camShake;
    [HideInInspector] public GameObject player;
    [HideInInspector] public Player pScript;

    //Unity Componenets
    private Camera cam;



    #region Flip system
    public bool CanFlip
    {
        get
        {
            return canFlip;
        }
        set
        {
            canFlip = value;
        }
    }
    #endregion

    #region Awake, Start and Setup 
    /// <summary>
    /// Caches components and finds the object tagged Player, which must exist or
    /// player.GetComponent throws. The default target, offset, diff, speed and depth are
    /// snapshotted here, before any UpdateOffset runs, so camOffsetDefault starts as the inspector
    /// offset.
    /// </summary>
    void Awake()
    {
        sceneScript = GetComponentInParent<SceneController>();
        cam = GetComponent<Camera>();
        anim = GetComponent<Animator>();
        camShake = GetComponent<Shake>();
        player = GameObject.FindGameObjectWithTag("Player");
        pScript = player.GetComponent<Player>();

        if (target == null)
        {
            target = player;
        }
        lastSpeed = speed;
        defaultZ = cam.transform.position.z;
        camTargetDefault = target;
        camOffsetDefault = offset;
        camTargetDif_Default = camTargetDif;
    }

    private void Start()
    {
        // Unless the player turns on start, the camera is forced to the right-facing offset,
        // regardless of CanFlip.
        if (!sceneScript.pScript.turnOnStart)
        {
            UpdateOffset(1, true);
        }
        uiCam.gameObject.SetActive(true);
    }

    /// <summary>
    /// flip is the sign of the horizontal offset. For example, camTargetDif (2,1) with flip -1
    /// gives offset (-2,1,defaultZ). Only a Player-tagged target gets the offset. It also starts a
    /// flip period of flipCool fixed steps and stores the result in camOffsetDefault, so
    /// ChangeTarget_ToDefault restores the latest facing.
    /// </summary>
    public void UpdateOffset(float flip = 1, bool forced = false)
    {
        if (!CanFlip && !forced)
        {
            return;
        }
        if (target == null)
        {
            return;
        }
        if (target.CompareTag("Player"))
        {
            offset = new Vector3(camTargetDif.x * flip, camTargetDif.y, defaultZ);
            flipCoolCur = flipCool;
            flipping = true;
            camOffsetDefault = offset;
        }
    }

    /// <summary>
    /// Only the stored diff changes; offset picks up the new x at the next UpdateOffset. The
    /// exception is diffX 0, which clears offset and offsetBorder at once.
    /// </summary>
    public void ChangeCamTargetDiffX(float diffX)
    {
        camTargetDif = new Vector2(diffX, camTargetDif.y);

        if (diffX == 0)
        {
            offset = Vector3.zero;
            offsetBorder = Vector3.zero;
        }
    }

    public void ChangeCamTargetDiff_SetToDefault()
    {
        camTargetDif = camTargetDif_Default;
    }

    public void ForceFlipLeft()
    {
        // With CanFlip false, later non-forced UpdateOffset calls return early until CanFlip is
        // set true again.
        CanFlip = false;
        UpdateOffset(-1, true);
    }

    public void ForceFlipRight()
    {
        CanFlip = false;
        UpdateOffset(1, true);
    }
    #endregion

    #region Movment
    /// <summary>
    /// Runs after FixedUpdate has decided on free fall, and snaps the camera to the target each
    /// frame so the fall is not smoothed.
    /// </summary>
    void LateUpdate()
    {
        if (sceneScript.sceneBegan && !fixCam && centerCam)
        {
            transform.position = new Vector3(target.transform.position.x + posXDif, target.transform.position.y + posYDif, defaultZ);
        }
    }

    void FixedUpdate()
    {
        if (!sceneScript.sceneBegan || target == null)
        {
            return;
        }

        bool freeFall = false;
        // Free fall
        if (target == player && player != null && pScript.rBody.velocity.y < maxVelocity.y * -1 - 0.1f)
        {
            freeFall = true;
            centerCam = true;
            // The gap is re-read every fall step from the position LateUpdate set, so the camera
            // keeps the gap it had when the fall began.
            posXDif = transform.position.x - target.transform.position.x;
            posYDif = transform.position.y - target.transform.position.y;
            Debug.Log(posXDif + " - " + posYDif);
        }

        if (!freeFall)
        {
            centerCam = false;
            Vector3 pos = target.transform.position;

            borderTargetPos = Vector3.zero;
            float distX1 = 0;
            float distX2 = 0;
            // distX1 stays 0 when the target is at or left of the left border, which makes the
            // left clamp below fire.
            if (target.transform.position.x > borderLeft.position.x)
            {
                distX1 = Vector2.Distance(new Vector2(borderLeft.position.x, target.transform.position.y), target.transform.position);
            }
            if (target.transform.position.x < borderRight.position.x)
            {
                distX2 = Vector2.Distance(new Vector2(borderRight.position.x, target.transform.position.y), target.transform.position);
            }
            float x = 0;
            // When the borders are closer together than two borderDistanceX, the camera centres
            // between them, and x cancels the horizontal offset.
            if (borderRight.position.x - borderLeft.position.x < borderDistanceX * 2f)
            {
                borderTargetPos = new Vector2((borderRight.position.x + borderLeft.position.x) * 0.5f, borderTargetPos.y);
                x = offset.x * -1;
            }
            else if (distX1 < borderDistanceX - offset.x)
            {
                borderTargetPos = new Vector2(borderLeft.position.x + borderDistanceX, borderTargetPos.y);
                x = offset.x * -1;
            }
            else if (distX2 < borderDistanceX + offset.x)
            {
                borderTargetPos = new Vector2(borderRight.position.x - borderDistanceX, borderTargetPos.y);
                x = offset.x * -1;
            }

            float distY1 = 0;
            float distY2 = 0;
            if (target.transform.position.y < borderUp.position.y)
            {
                distY1 = Vector2.Distance(new Vector2(target.transform.position.x, borderUp.position.y), target.transform.position);
            }
            if (target.transform.position.y > borderBottom.position.y)
            {
                distY2 = Vector2.Distance(new Vector2(target.transform.position.x, borderBottom.position.y), target.transform.position);
            }
            float y = 0;
            // Vertical centring leaves y at 0, so offset.y is still applied. Each single-border
            // clamp applies only when the target is not also near the opposite border.
            if (borderUp.position.y - borderBottom.position.y < borderDistanceY * 2f)
            {
                borderTargetPos = new Vector2(borderTargetPos.x, (borderUp.position.y + borderBottom.position.y) * 0.5f);
            }
            else if (distY2 < borderDistanceY - offset.y && !(distY1 < borderDistanceY + offset.y))
            {
                borderTargetPos = new Vector2(borderTargetPos.x, borderBottom.position.y + borderDistanceY);
                y = offset.y * -1;
            }
            else if (distY1 < borderDistanceY + offset.y && !(distY2 < borderDistanceY - offset.y))
            {
                borderTargetPos = new Vector2(borderTargetPos.x, borderUp.position.y - borderDistanceY);
                y = offset.y * -1;
            }

            if (x != 0 || y != 0)
            {
                offsetBorder = new Vector2(x, y);
            }
            else
            {
                offsetBorder = Vector3.zero;
            }

            // Only non-zero components replace the target coordinate. The resulting z is 0, but it
            // does not matter, because the final position keeps transform z.
            if (borderTargetPos != Vector2.zero)
            {
                pos = new Vector3(borderTargetPos.x == 0 ? pos.x : borderTargetPos.x, borderTargetPos.y == 0 ? pos.y : borderTargetPos.y, 0);
            }

            Vector3 desPos = pos + offset + offsetBorder;

            // During a flip the horizontal follow speed is flipSpeed, or 0 while clamped
            // horizontally so the camera holds still. Afterwards lastSpeed.x rises by
            // flipToNormalSpeed per step until it reaches or passes speed.x.
            if (flipping)
            {
                if (borderTargetPos.x != 0)
                {
                    lastSpeed.x = 0;
                }
                else
                {
                    lastSpeed.x = flipSpeed;
                }
                flipCoolCur--;
                if (flipCoolCur <= 0) { flipping = false; }
            }
            else if (lastSpeed.x < speed.x)
            {
                lastSpeed.x += flipToNormalSpeed;
            }

            float followSpeedX = lastSpeed.x;
            // camExtraSpeed of 0 means no multiplier. A killed boss doubles the result on top of
            // that.
            if (pScript.camExtraSpeed != 0)
            {
                followSpeedX *= pScript.camExtraSpeed;
            }
            if (sceneScript.bossKilled)
            {
                followSpeedX *= 2;
            }

            // The Lerp factor is clamped to 0..1, so followSpeedX above 1 (after the multipliers) just snaps
            // to desPos.x.
            float newPosX = Mathf.Lerp(transform.position.x, desPos.x, followSpeedX);
            // The vertical factor is lastSpeed.y, which Awake copied from speed.y and nothing here
            // changes.
            float newPosY = Mathf.Lerp(transform.position.y, desPos.y, lastSpeed.y);
            Vector3 finalV3 = new Vector3(newPosX, newPosY, transform.position.z);

            transform.position = finalV3;
        }
    }
    #endregion

    #region Zoom
    public void Zoom_Basic(float targetZoomSize)
    {
        Zoom(targetZoomSize, 0.5f, 20);
    }

    public void Zoom_Basic_ToDefault()
    {
        Zoom(defaultUnitSize, 0.5f, 20);
    }

    /// <summary>
    /// Permanent variants also make the target the new default for Zoom_Basic_ToDefault and
    /// ZoomInOut. defaultUnitSize changes immediately, before the animation ends.
    /// </summary>
    public void ZoomPermanent_Basic(float targetZoomSize)
    {
        Zoom(targetZoomSize, 0.5f, 20);
        defaultUnitSize = targetZoomSize;
    }

    public void ZoomQuickAndPermanent_Basic(float targetZoomSize)
    {
        Zoom(targetZoomSize, 0.1f, 20);
        defaultUnitSize = targetZoomSize;
    }

    /// <summary>
    /// Stopping the running zoom leaves UnitsSize wherever it was, and the new coroutine starts
    /// from there.
    /// </summary>
    public void Zoom(float targetZoomSize, float zoomDuration = 0.5f, float maxSpeed = 20)
    {
        if (zoomCoroutine != null)
        {
            StopCoroutine(zoomCoroutine);
            zoomCoroutine = null;
        }
        zoomCoroutine = StartCoroutine(ZoomCoroutine(targetZoomSize, zoomDuration, maxSpeed));
    }

    /// <summary>
    /// The loop runs until UnitsSize is within 0.05 of the target or leaves the band beyond the
    /// target. For example, going from 5 to 8 sets maxSize to 8.05, so an overshoot past 8.05 also
    /// ends it. The size is then set exactly and the camera trigger resized. An equal start size
    /// skips all of this.
    /// </summary>
    private IEnumerator ZoomCoroutine(float targetZoomSize, float zoomDuration, float maxSpeed)
    {
        float minSize = 0;
        float maxSize = 99;

        float startZoom = sceneScript.main.UnitsSize;
        if (startZoom != targetZoomSize)
        {
            if (targetZoomSize > startZoom)
            {
                maxSize = targetZoomSize + 0.05f;
            }
            else
            {
                minSize = targetZoomSize - 0.05f;
            }

            while (!(sceneScript.main.UnitsSize < targetZoomSize + 0.05f && sceneScript.main.UnitsSize > targetZoomSize - 0.05f) && (sceneScript.main.UnitsSize > minSize && sceneScript.main.UnitsSize < maxSize))
            {
                sceneScript.main.UnitsSize = Mathf.SmoothDamp(sceneScript.main.UnitsSize, targetZoomSize, ref refFloat, zoomDuration, maxSpeed);
                sceneScript.main.ComputeResolution();
                // One SmoothDamp step per physics step, matching the camera movement in
                // FixedUpdate.
                yield return new WaitForFixedUpdate();
            }

            sceneScript.main.UnitsSize = targetZoomSize;
            sceneScript.main.ComputeResolution();

            sceneScript.camTrigger.AdjustTriggerSize();
        }

        zoomCoroutine = null;
    }

    public void ZoomInOut(float targetZoomSize, float zoomDuration, float maxSpeed, float waitAfterZoomIn = 0)
    {
        if (zoomCoroutine != null)
        {
            StopCoroutine(zoomCoroutine);
            zoomCoroutine = null;
        }
        zoomCoroutine = StartCoroutine(ZoomInOutCoroutine(targetZoomSize, zoomDuration, maxSpeed, waitAfterZoomIn));
    }

    /// <summary>
    /// Zooms to targetZoomSize, waits waitAfterZoomIn seconds of unscaled time, then returns to
    /// defaultUnitSize. If the start size already equals the target, neither phase runs.
    /// </summary>
    private IEnumerator ZoomInOutCoroutine(float targetZoomSize, float zoomDuration, float maxSpeed, float waitAfterZoomIn = 0)
    {
        float minSize = 0;
        float maxSize = 99;

        float startZoom = sceneScript.main.UnitsSize;
        if (startZoom != targetZoomSize)
        {
            if (targetZoomSize > startZoom)
            {
                maxSize = targetZoomSize + 0.05f;
            }
            else
            {
                minSize = targetZoomSize - 0.05f;
            }

            while (!(sceneScript.main.UnitsSize < targetZoomSize + 0.05f && sceneScript.main.UnitsSize > targetZoomSize - 0.05f) && (sceneScript.main.UnitsSize > minSize && sceneScript.main.UnitsSize < maxSize))
            {
                sceneScript.main.UnitsSize = Mathf.SmoothDamp(sceneScript.main.UnitsSize, targetZoomSize, ref refFloat, zoomDuration, maxSpeed);
                sceneScript.main.ComputeResolution();
                yield return new WaitForFixedUpdate();
            }
            sceneScript.main.UnitsSize = targetZoomSize;

            if (waitAfterZoomIn > 0)
            {

                yield return new WaitForSecondsRealtime(waitAfterZoomIn);
            }

            // The second phase moves only the bound on its own side. For example, zooming in from
            // 8 to 5 sets minSize to 4.95, and the return to 8 adds maxSize 8.05 while minSize
            // stays 4.95.
            startZoom = targetZoomSize;
            targetZoomSize = defaultUnitSize;

            if (targetZoomSize > startZoom)
            {
                maxSize = targetZoomSize + 0.05f;
            }
            else
            {
                minSize = targetZoomSize - 0.05f;
            }

            while (!(sceneScript.main.UnitsSize < targetZoomSize + 0.05f && sceneScript.main.UnitsSize > targetZoomSize - 0.05f) && (sceneScript.main.UnitsSize > minSize && sceneScript.main.UnitsSize < maxSize))
            {
                sceneScript.main.UnitsSize = Mathf.SmoothDamp(sceneScript.main.UnitsSize, targetZoomSize, ref refFloat, zoomDuration, maxSpeed);
                sceneScript.main.ComputeResolution();
                yield return new WaitForFixedUpdate();
            }

            sceneScript.main.UnitsSize = targetZoomSize;
            sceneScript.main.ComputeResolution();
        }

        zoomCoroutine = null;
    }
    #endregion

    #region Move
    /// <summary>
    /// The handle is not stored, so Zoom and other Move calls do not stop this movement.
    /// </summary>
    public void Move(float time, Vector3 targetPos, float moveSpeed, float maxSpeed)
    {
        StartCoroutine(MoveCoroutine(time, targetPos, moveSpeed, maxSpeed));
    }

    /// <summary>
    /// Waits time seconds of scaled time, then eases until both x and y are within 0.05 of
    /// targetPos. It then snaps, which also sets z to targetPos.z.
    /// </summary>
    private IEnumerator MoveCoroutine(float time, Vector3 targetPos, float moveSpeed, float maxSpeed)
    {
        yield return new WaitForSeconds(time);

        while (!(transform.position.x < targetPos.x + 0.05f && transform.position.x > targetPos.x - 0.05f && transform.position.y < targetPos.y + 0.05f && transform.position.y > targetPos.y - 0.05f))
        {
            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref refVelocity, moveSpeed, maxSpeed);
            yield return new WaitForFixedUpdate();
        }

        transform.position = targetPos;
    }
    #endregion

    #region Target
    /// <summary>
    /// When the default target is the player, the stored default offset's x sign is flipped to
    /// match the player's facing. The free-fall gaps are cleared as well.
    /// </summary>
    public void ChangeTarget_ToDefault()
    {
        target = camTargetDefault;
        if (target == sceneScript.player)
        {
            if ((pScript.cController.IsFacingRight() && camOffsetDefault.x < 0) || (!pScript.cController.IsFacingRight() && camOffsetDefault.x > 0))
            {
                camOffsetDefault.x *= -1;
            }
        }
        offset = camOffsetDefault;
        offsetBorder = Vector3.zero;

        posXDif = 0;
        posYDif = 0;
    }

    public void ChangeTarget(GameObject newTarget)
    {
        ChangeTarget(newTarget, Vector2.zero);
    }

    /// <summary>
    /// Replaces the default target, then switches to it with the facing-corrected default offset.
    /// </summary>
    public void ChangeTarget_Default(GameObject newTarget)
    {
        camTargetDefault = newTarget;
        ChangeTarget_ToDefault();
    }

    /// <summary>
    /// newOffset is a Vector2, so offset.z becomes 0; the follow code ignores z.
    /// </summary>
    public void ChangeTarget(GameObject newTarget, Vector2 newOffset)
    {
        target = newTarget;
        offset = newOffset;
        offsetBorder = Vector3.zero;

        posXDif = 0;
        posYDif = 0;
    }
    #endregion

    #region Borders
    public void ChangeCamBorderLeft(float posX)
    {
        borderLeft.position = new Vector2(posX, borderLeft.position.y);
    }

    public void ChangeCamBorderRight(float posX)
    {
        borderRight.position = new Vector2(posX, borderRight.position.y);
    }

    public void ChangeCamBorderBottom(float posY)
    {
        borderBottom.position = new Vector2(borderBottom.position.x, posY);
    }

    public void ChangeCamBorderUp(float posY)
    {
        borderUp.position = new Vector2(borderUp.position.x, posY);
    }

    /// <summary>
    /// Widens the borders by 5 on each side after saving them. A second call saves the
    /// already-widened values.
    /// </summary>
    public void IncreaseCamBorder_X()
    {
        borderXpos = new Vector2(borderLeft.position.x, borderRight.position.x);
        ChangeCamBorderLeft(borderLeft.position.x - 5);
        ChangeCamBorderRight(borderRight.position.x + 5);
    }

    public void ChangeCamBorder_XToDefault()
    {
        if (borderXpos == Vector2.zero)
        {
            return;
        }
        ChangeCamBorderLeft(borderXpos.x);
        ChangeCamBorderRight(borderXpos.y);
        borderXpos = Vector2.zero;
    }

    /// <summary>
    /// Saves both axes, then pushes the borders to ±9999 so no clamp condition is met in normal
    /// play.
    /// </summary>
    public void ChangeCamBorder_ToInfinite()
    {
        borderXpos = new Vector2(borderLeft.position.x, borderRight.position.x);
        borderYpos = new Vector2(borderBottom.position.y, borderUp.position.y);
        ChangeCamBorderLeft(-9999);
        ChangeCamBorderRight(9999);
        ChangeCamBorderBottom(-9999);
        ChangeCamBorderUp(9999);
    }

    /// <summary>
    /// Returns only when neither axis has a saved value. Otherwise it sets all four borders from
    /// the saved pairs and clears them.
    /// </summary>
    public void ChangeCamBorder_InfiniteToDefault()
    {
        if (borderXpos == Vector2.zero && borderYpos == Vector2.zero)
        {
            return;
        }
        ChangeCamBorderLeft(borderXpos.x);
        ChangeCamBorderRight(borderXpos.y);
        ChangeCamBorderBottom(borderYpos.x);
        ChangeCamBorderUp(borderYpos.y);
        borderXpos = Vector2.zero;
        borderYpos = Vector2.zero;
    }
    #endregion
}
