/*
 * Every frame, retunes each child WheelCollider's spring and damper from its sprung mass, sets
 * where the suspension force acts relative to the rigidbody's centre of mass, and can set the
 * suspension travel so the wheel rests at its target position.
 */
using UnityEngine;

public class EasySuspension : MonoBehaviour {

    [Range(0, 20)]
    public float naturalFrequency = 10f;
    [Range(0, 3)]
    public float dampingRatio = 0.8f;
    [Range(-1, 1)]
    public float forceShift = 0.03f;
    public bool setSuspensionDistance = true;

    void Update () {
        foreach (WheelCollider wC in GetComponentsInChildren<WheelCollider>())
        {
            JointSpring spring = wC.suspensionSpring;
            // The spring equals sprungMass times naturalFrequency squared. With a mass of 400 and
            // a frequency of 10, it is 40000.
            spring.spring = Mathf.Pow(Mathf.Sqrt(wC.sprungMass) * naturalFrequency, 2);
            // The damper is 2 times dampingRatio times the square root of spring times mass. With
            // a ratio of 0.8, this gives 2 × 0.8 × 4000 = 6400.
            spring.damper = 2f * dampingRatio * Mathf.Sqrt(spring.spring * wC.sprungMass);
            wC.suspensionSpring = spring;

            Vector3 wheelRelativeBody = transform.InverseTransformPoint(wC.transform.position);
            float distance = GetComponent<Rigidbody>().centerOfMass.y - wheelRelativeBody.y + wC.radius;

            wC.forceAppPointDistance = distance - forceShift;

            if (spring.targetPosition > 0 && setSuspensionDistance)
            {
                
                // The travel is set so that the static sag, mass times g over the spring, equals
                // targetPosition of the travel. With 400, 9.81, 40000 and a target of 0.5, the
                // travel is about 0.196.
                wC.suspensionDistance = wC.sprungMass * Physics.gravity.magnitude / (spring.targetPosition * spring.spring);
            }
        }
    }

}
