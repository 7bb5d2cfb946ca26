/*
 * Applies input to wheel colliders every physics step: the vertical axis sets motor torque on
 * axles marked motor, and the horizontal axis pushes the rigidbody along world x.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One wheel pair, with flags choosing whether it gets steering and motor torque.
/// </summary>
[Serializable]
public class AxleInfo
{
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
}

public class SimpleCarController : MonoBehaviour
{
    public List<AxleInfo> axleInfos; 
    public float maxMotorTorque;
    public float maxSteeringAngle;
    public Transform COM;
    public Rigidbody rigid;

    void Start()
    {
        // centerOfMass is in the rigidbody's local space, so COM's localPosition matches it when
        // COM is a direct child of the rigidbody.
        rigid.centerOfMass = COM.localPosition;
    }

    public void FixedUpdate()
    {
        // The axis runs from -1 to 1, so torque spans ±maxMotorTorque.
        float motor = maxMotorTorque * Input.GetAxis("Vertical");
        float steering = 0;

        rigid.AddForce(new Vector3(Input.GetAxis("Horizontal"), 0, 0));
        foreach (AxleInfo axleInfo in axleInfos)
        {
            if (axleInfo.steering)
            {
                axleInfo.leftWheel.steerAngle = steering;
                axleInfo.rightWheel.steerAngle = steering;
            }
            if (axleInfo.motor)
            {
                axleInfo.leftWheel.motorTorque = motor;
                axleInfo.rightWheel.motorTorque = motor;
            }
        }
    }
}
