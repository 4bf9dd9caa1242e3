/*
 * Moves a bubble's 2D rigidbody in a straight line after a start delay, and bounces it off edge
 * boxes and other bubbles by reflecting its heading. While userDragging is set, it follows the
 * drag position instead. Dragging makes its circle collider a trigger; the collider turns solid
 * again 0.2 s after the bubble leaves a box or another bubble, or after 2 s of overlapping one.
 */
using UnityEngine;
using System;

public class moveWorldPosObject : MonoBehaviour {
    public int secondsToMove;

    [HideInInspector]
    public bool userDragging;
    [HideInInspector]
    public Vector2 userDragPos;
    [HideInInspector]
    public Vector2 dir;
    [HideInInspector]
    public bool canMove;

    Rigidbody2D rgbd;
    float speed;
    bool inScreen;
    CircleCollider2D selfCollider;
    void Start()
    {
        rgbd = GetComponent<Rigidbody2D>();
        selfCollider = gameObject.GetComponent<CircleCollider2D>();
        speed = 0.02f;
        userDragPos = new Vector2();

        // Both components lie in 0.8 to 1.0, so each bubble first heads up and right, with a
        // length of about 1.13 to 1.41 until the first bounce normalises it.
        dir = new Vector2(UnityEngine.Random.Range(0.8f, 1.0f), UnityEngine.Random.Range(0.8f, 1.0f));
        Invoke("enableCanMove", (float)secondsToMove);
    }
    void Update()
    {

        if (userDragging)
        {
            if (!selfCollider.isTrigger) { selfCollider.isTrigger = true; }
            inScreen = true;
            canMove = false;
            rgbd.MovePosition(userDragPos);
        }
    }

    void FixedUpdate()
    {
        if (canMove)
        {
            // Each physics step moves the body by dir times 0.02 world units.
            rgbd.MovePosition(rgbd.position + dir * speed);
        }
    }

    void OnTriggerExit2D(Collider2D cldr)
    {
        if (!userDragging)
        {
            if (IsInvoking("triggerStayTimeUp"))
            {
                CancelInvoke("triggerStayTimeUp");
            }

            if (cldr.GetType() == typeof(BoxCollider2D))
            {
                inScreen = true;
                Invoke("makeCollider", 0.2f);
            }
            //If CircleCollider passed through inscreen
            if (inScreen && cldr.GetType() == typeof(CircleCollider2D))
            {
                if (IsInvoking("makeCollider"))
                {
                    CancelInvoke("makeCollider");
                }
                Invoke("makeCollider", 0.2f);
            }
        }
    }

    void OnTriggerStay2D(Collider2D cldr)
    {
        if (!userDragging && cldr.GetType() == typeof(CircleCollider2D) && inScreen)
        {
            if (IsInvoking("makeCollider"))
            {
                CancelInvoke("makeCollider");
            }
            // An overlap lasting 2 s forces the collider solid even if the bubbles have not
            // separated.
            if (!IsInvoking("triggerStayTimeUp"))
            {
                Invoke("triggerStayTimeUp", 2f);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        Vector2 direction;
        direction = new Vector2();
        //Catch Edge collider
        if (coll.collider.GetType() == typeof(BoxCollider2D))
        {
            // For edges, the current heading is reflected; for other bubbles, the line toward the
            // other bubble's centre is reflected. A heading of (1, 0) hitting a right wall with
            // normal (-1, 0) becomes (-1, 0).
            direction = dir;
        }
        else
        {
            //Calculate Direction
            direction = (coll.collider.gameObject.transform.position - gameObject.transform.position).normalized;
        }

        //Calculate REFLECT
        dir = Vector2.Reflect(direction, coll.contacts[0].normal);
        dir.Normalize();
    }

    public void triggerStayTimeUp()
    {
        makeCollider();
    }

    void makeCollider()
    {
        selfCollider.isTrigger = false;
    }

    void enableCanMove()
    {
        canMove = true;
    }

}
