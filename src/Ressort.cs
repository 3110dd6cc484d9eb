/*
 * Drives a hinge-joint spring. It waits ressortDelay, then runs the motor at full force and
 * motorVelocity. After springResetDelay it reverses at a quarter of both for one second, then
 * releases the motor; activated blocks retriggering until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ressort : MonoBehaviour
{
    public HingeJoint platformJoint;
    public bool activated;
    public float ressortDelay = 0.75f;
    public float springResetDelay = 1.5f;
    public float motorForce = 1750f;
    public float motorVelocity = -450f;

    public void ActivateSpring()
    {
        if (!activated)
            StartCoroutine(activateSpring());
    }

    IEnumerator activateSpring()
    {
        // The flag is set before the first wait, so calls made during the delay are ignored.
        activated = true;
        yield return new WaitForSeconds(ressortDelay);
        JointMotor motor = platformJoint.motor;
        motor.force = motorForce;
        motor.targetVelocity = motorVelocity;
        platformJoint.motor = motor;
        platformJoint.useMotor = true;
        StartCoroutine(deactivateSpring());
    }
    IEnumerator deactivateSpring()
    {
        yield return new WaitForSeconds(springResetDelay); JointMotor motor = platformJoint.motor;
        motor.force = motorForce *.25f;
        // With the defaults this gives force 437.5 and velocity +112.5, opposite the firing
        // direction.
        motor.targetVelocity = -motorVelocity * .25f;
        platformJoint.motor = motor;
        yield return new WaitForSeconds(1);
        platformJoint.useMotor = false;
        activated = false;
    }
}
