/*
 * Orbits this object around target at the distance taken in Start: a left-button drag turns target
 * and places this object on target's forward axis, facing it; otherwise this object circles
 * target.
 */
using UnityEngine;
public class QuatetionTest : MonoBehaviour
{
    public Transform target;
    public float sensity=1000;
    public Transform CamTransorm;
    Vector3 lastmousepos;
    public float throd=0.1f;
    float distance;
    public float speed=5;
    // Start is called before the first frame update
    void Start()
    {
        lastmousepos = Input.mousePosition;
        transform.LookAt(target);   
        distance = (target.position - transform.position).magnitude;  
    }

    // Update is called once per frame
    public void Update()
    {
        
          
        if (Input.GetMouseButtonDown(0))
        {
            lastmousepos = Input.mousePosition;
            // Facing target toward this object makes target.forward point at it, so the drag
            // starts from the current position.
            target.rotation = Quaternion.LookRotation(transform.position - target.position);        
        }

        Quaternion offsetQuatation = Quaternion.identity;
        if (Input.GetMouseButton(0))
        {
            Vector3 offset = (Input.mousePosition - lastmousepos );  
            if (offset.magnitude > throd)
            {
                // With sensity 1000 on a 1080-pixel-high screen, a 54-pixel drag turns 50 degrees.
                float valuex = offset.x * sensity / Screen.height;
                float valuey = offset.y * sensity / Screen.height;

                offsetQuatation = Quaternion.Euler(-valuey, valuex, 0);
                lastmousepos = Input.mousePosition;
                target.rotation *= offsetQuatation;


                transform.position = target.forward *distance+target.position;
                transform.rotation = Quaternion.LookRotation( target.position-transform.position);
            }

        }
        else//自动旋转
        {
           
             // Lacking deltaTime, this turns per frame: speed 5 gives about 4.6 degrees on that
             // screen, about a vertical axis through target at this object's height.
             transform.RotateAround(new Vector3(target.position.x, transform.position.y, target.position.z), Vector3.up, speed*sensity/ Screen.height);
        }
     
 
    }

}
