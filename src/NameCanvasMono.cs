/*
 * Each physics step turns this object to face the GameManager's people camera, and sets its yaw to
 * -180 whenever the look-at leaves it at exactly 0.
 */
using UnityEngine;

public class NameCanvasMono : MonoBehaviour
{

    private void FixedUpdate()
    {
        transform.LookAt(GameManager.Self.PeoPleCamTrans);
        if (transform.eulerAngles.y == 0)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, -180, transform.eulerAngles.z);
        }
    }
}
