/*
 * Slides a UI panel. LPlay or RPlay sets a target x of -1800 or 1800, starts the move and blocks
 * Main.isMovePointer. Update moves the panel at speed per second until its local x passes the
 * target, then snaps it back to its start position and unblocks the pointer.
 */
using UnityEngine;

public class Sliding : MonoBehaviour
{

    public bool lIsSliding;
    public bool rIsSliding;
    public Vector3 targetPos;

    private Vector3 pos;
    public float speed = 10000;

    int lOrR = 1;
    // Use this for initialization
    void Start()
    {
        pos = transform.position;
        // Overrides the inspector value, so every slide runs at 2000 units per second.
        speed = 2000;
    }

    // Update is called once per frame
    void Update()
    {
        StartSliding();
    }


    //开启滑动
    void StartSliding()
    {
        if (lIsSliding)
        {   
            float fpeed = Time.deltaTime * speed;
            transform.Translate(Vector3.left * fpeed);
        
            if (transform.localPosition.x < targetPos.x)
            {
        // Returns to the position recorded in Start, so the next slide begins from the same place.
        transform.position = pos;
                lIsSliding = false;

                Main.isMovePointer = true;
            }
        }

        if (rIsSliding)
        {
            float fpeed = Time.deltaTime * speed;
            transform.Translate(Vector3.right * fpeed);
            if (transform.localPosition.x > targetPos.x)
            {
                transform.position = pos;
                rIsSliding = false;

                Main.isMovePointer = true;
            }
        }
    }

    public void LPlay()
    {
        targetPos = new Vector3(-1800, 0,0);
        lIsSliding = true;
        Main.isMovePointer = false;

    }

    public void RPlay()
    {
        targetPos = new Vector3(1800, 0, 0);
        rIsSliding = true;
        Main.isMovePointer = false;

    }



}
