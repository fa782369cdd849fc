/*
 * Moves its object through an ordered list of control points, one physics step at a time, and
 * picks its speed from how far it is from the player. When it finishes it fires the end event.
 * Start looks up an Enemy on the object if none is set, and starts the coroutine only when there
 * are points. Each step measures the distance along x, y or both, moves toward the current point,
 * then either rotates to face it or flips the enemy. It advances to the next point once within 0.2
 * units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Char_FreeFollow : MonoBehaviour {
    [Header("Control Points")]
    [SerializeField] private List<Transform> listPath_ControlPoints;

    [Header("Speed")]
    [SerializeField] [Range(0, 20)] private float speedMin;
    [SerializeField] [Range(0, 20)] private float speedMax;

    [Header("Distance")]
    [SerializeField] private bool calculateDistanceWithPosX;
    [SerializeField] private bool calculateDistanceWithPosY;
    [SerializeField] [Range(0, 20)] private float minSpeedDistanceLimit;
    [SerializeField] [Range(0, 20)] private float maxSpeedDistanceLimit;

    [Header("Movement Detail")]
    [SerializeField] private bool rotate;

    [Header("Reference")]
    [SerializeField] private Player player;
    [SerializeField] private Enemy enemy;

    [Header("Functions")]
    [SerializeField] UnityEvent event_EndFunctions;

    void Start() {
        if(enemy == null) {
            enemy = GetComponent<Enemy>();
        }
        if(listPath_ControlPoints.Count > 0) {
            StartCoroutine(Coroutine_Follow());
        }
    }

    IEnumerator Coroutine_Follow() {
        int i = 0;
        Transform controlPoint = listPath_ControlPoints[i];
        // Gives each target this object's z, so that MoveTowards moves only in x and y. This
        // writes to the control point's own position.
        controlPoint.position = new Vector3(controlPoint.position.x, controlPoint.position.y, transform.position.z);
        while (i < listPath_ControlPoints.Count) {
            float speedCur;


            float distance = 0;
            if (calculateDistanceWithPosX && calculateDistanceWithPosY) {
                distance = Vector2.Distance(player.transform.position, transform.position);
            }
            else if (calculateDistanceWithPosX) {
                // This single-axis value is signed: it is positive when this object is to the
                // right of the player and negative when it is to the left. A negative value falls
                // below the max limit and so gives full speed. The y branch works the same way.
                distance = transform.position.x - player.transform.position.x;
            }
            else if (calculateDistanceWithPosY) {
                distance = transform.position.y - player.transform.position.y;
            }
            else {
                // With neither axis enabled, the loop ends at once and the end event fires without
                // any movement.
                break;
            }

            // Checked in order: below maxSpeedDistanceLimit gives speedMax, otherwise above
            // minSpeedDistanceLimit gives speedMin, otherwise the average. Example: limits of 3
            // and 8 with speeds of 6 and 2 give 4 at a distance of 5.
            if (distance < maxSpeedDistanceLimit) {
                speedCur = speedMax;
            }
            else if (distance > minSpeedDistanceLimit) {
                speedCur = speedMin;
            }
            else {
                speedCur = (speedMax + speedMin) / 2;
            }

            // Uses fixedDeltaTime because the coroutine resumes once per physics step.
            float step = speedCur * Time.fixedDeltaTime;
            transform.position = Vector3.MoveTowards(transform.position, controlPoint.position, step);

            if (rotate) {
                var dir = controlPoint.position - transform.position;
                var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                // Subtracting 90 degrees points the object's up axis, not its right axis, at the
                // target.
                transform.rotation = Quaternion.Euler(0, 0, angle - 90);
            }
            else {
                if(enemy != null) {
                    if (HelperFunctions.IsNeedFlip(controlPoint, enemy.transform)) {
                        enemy.InstantFlip();
                    }
                }
            }

            // Arrival is measured in x and y only. After the last point the loop ends and the
            // event fires.
            if (Vector2.Distance(transform.position, controlPoint.position) < 0.2f) {
                if (++i < listPath_ControlPoints.Count) {
                    controlPoint = listPath_ControlPoints[i];
                    controlPoint.position = new Vector3(controlPoint.position.x, controlPoint.position.y, transform.position.z);
                }
                else {
                    break;
                }
            }
            yield return new WaitForFixedUpdate();
        }
        event_EndFunctions?.Invoke();
    }
}
