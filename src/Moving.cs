/*
 * Moves the object back and forth along a straight line. Start records both ends, and Update
 * drives MoveTo toward one end until it reports arrival within endRadius. The object then waits
 * waitingTime seconds and heads for the other end.
 */
using System;
using UnityEngine;

[Serializable]
public partial class Moving : MonoBehaviour
{
    public virtual void Start()
    {
        startPosition = transform.position;
        endPosition = transform.position + direction * distance;
        inWaiting = false;
    }

    public virtual void Update()
    {
        if (!return2Start && !inWaiting)
        {
            if (MoveTo(endPosition))
            {
                inWaiting = true;
                startWaiting = Time.time;
                return2Start = true;
                // Resetting speed makes each leg accelerate again from rest.
                speed = 0;
            }
        }
        else if (!inWaiting && MoveTo(startPosition))
        {
            inWaiting = true;
            startWaiting = Time.time;
            return2Start = false;
            speed = 0;
        }

        if (inWaiting && Time.time - startWaiting >= waitingTime)
            inWaiting = false;
    }

    public virtual bool MoveTo(Vector3 destination)
    {
        Vector3 delta = new Vector3();
        Vector3 deltaStep = new Vector3();

        delta = destination - transform.position;

        speed += acceleration * Time.deltaTime;
        speed = Mathf.Clamp(speed, 0, maxSpeed);

        // The step shrinks as the target nears, and the cap below limits it to speed units per
        // second. For example, delta 10, amortization 2 and speed 1 give 5, which is capped to 1.
        deltaStep = delta / amortization * speed;

        if (deltaStep.magnitude > speed)
        {
            deltaStep = delta.normalized;
            deltaStep *= speed;
        }

        transform.position = transform.position + deltaStep * Time.deltaTime;

        return delta.magnitude < endRadius ? true : false;
    }
}
