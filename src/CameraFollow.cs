/*
 * Eases the camera toward 2 units above the ball, but only when it is more than 3 or less than 1
 * unit above it, and not during level-up.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float smoothSpeed = 0.125f;
    private Transform ball;


    void Start()
    {
        ball = Manage.instance.ball.transform;



    }


    void LateUpdate()
    {


        if (ball != null)
        {



            if (transform.position.y > ball.position.y + 3 || transform.position.y < ball.position.y + 1)
            {
                
                    if (Manage.instance.levelUp == false)
                    {
                        Vector3 destination = transform.position;
                        destination.y = ball.position.y + 2;

                        // Lerp by 0.125 closes an eighth of the gap each frame: with the camera at
                        // -5 and the ball at -10, the target is -8 and the new y is -5.375.
                        Vector3 smoothedPosition = Vector3.Lerp(transform.position, destination, smoothSpeed);

                        transform.position = smoothedPosition;
                    }
                
            }



        }
    }
}
