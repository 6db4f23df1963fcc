/*
 * Sweeps a pointer back and forth between x = -2 and x = 2 at 1.5 units per second. Each frame it
 * draws the aim path from the shooting ball toward the pointer. The first tap hides the pointer.
 */
using BubbleShooter;
using UnityEngine;
namespace BubbleShooter
{
    public class TutorialFinger : MonoBehaviour
    {
        float speed = 1.5f;
       
        // Start is called before the first frame update
        void Start()
        {

        }

        void LateUpdate()
        {
            if (InputHandler.instance.PressedOnce)
            {
                this.gameObject.SetActive(false);
                return;


            }
            // Past either edge the direction flips and x is clamped back, so overshoot from a long
            // frame does not build up.
            if (transform.position.x < -2f)
            {

                speed *= -1;
                transform.position = new Vector3(-2f, transform.position.y, transform.position.z);

            }
            if (transform.position.x > 2f)
            {

                speed *= -1;
                transform.position = new Vector3(2f, transform.position.y, transform.position.z);
            }
            transform.position += new Vector3(speed * Time.deltaTime,0,0);
            // The ball's position is seeded as the first hit point before the ray is cast toward
            // the pointer.
            ShootBallData shootBallData = new ShootBallData();
            shootBallData.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);
            InputHandler.instance.RayStart(transform.position, shootBallData);
            shootBallData.AnalyzeData();
            PlayerHandler.instance.ShowBallPath(shootBallData);
        }
    }

}
