/*
 * Poses a 2D torso each frame from the lean, shoulder and elbow angles read from KinectData,
 * easing each joint toward its target.
 */
using UnityEngine;

public class TorsoAnimate : MonoBehaviour {

    private KinectData kinect;
    public Transform upperLArm;
    public Transform lowerLArm;
    public Transform upperRArm;
    public Transform lowerRArm;
    public Transform body;
    public Transform head;

    private float upperLArmAngle;
    private float upperRArmAngle;
    private float lowerLArmAngle;
    private float lowerRArmAngle;
    private float lean;

    private void Start() {
        kinect = KinectData.instance;
    }

    private void Update() {
        // Each frame closes 20% of the gap, so a target of 10 reached from 0 gives 2, then 3.6.
        // Lower arms use 180 minus elbow flexion, so 180 gives 0 and 90 gives 90. Right-side
        // rotations have the opposite sign to the left side.
        float s = 0.2f;

        lean += s * (kinect.GetLean(1) - lean);
        body.localRotation = Quaternion.Euler(0, 0, -lean);

        upperLArmAngle += s * (kinect.GetShoulderAbductionL(1) - upperLArmAngle);
        upperLArm.localRotation = Quaternion.Euler(0, 0, -upperLArmAngle);

        lowerLArmAngle += s * (180 - kinect.GetElbowFlexionL(1) - lowerLArmAngle);
        lowerLArm.localRotation = Quaternion.Euler(0, 0, -lowerLArmAngle);

        upperRArmAngle += s * (kinect.GetShoulderAbductionR(1) - upperRArmAngle);
        upperRArm.localRotation = Quaternion.Euler(0, 0, upperRArmAngle);

        lowerRArmAngle += s * (180 - kinect.GetElbowFlexionR(1) - lowerRArmAngle);
        lowerRArm.localRotation = Quaternion.Euler(0, 0, lowerRArmAngle);
    }
}
