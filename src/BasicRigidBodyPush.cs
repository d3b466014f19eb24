using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    public LayerMask pushLayers;
    public bool canPush;
    /// <summary>
    /// This is the impulse multiplier on the horizontal move direction, limited to 0.5–5 in the
    /// inspector.
    /// </summary>
    [Range(0.5f, 5f)] public float strength = 1.1f;

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (canPush)
            PushRigidBodies(hit);
    }

    private void PushRigidBodies(ControllerColliderHit hit)
    {
        // https://docs.unity3d.com/ScriptReference/CharacterController.OnControllerColliderHit.html

        // make sure we hit a non kinematic rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        // Kinematic bodies ignore AddForce, so they are skipped.
        if (body == null || body.isKinematic) return;

        // make sure we only push desired layer(s)
        var bodyLayerMask = 1 << body.gameObject.layer;
        // The layer index becomes a single bit, e.g. layer 8 → 256, and is tested against the
        // mask.
        if ((bodyLayerMask & pushLayers.value) == 0)
            return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f)
            return;

        // Calculate push direction from move direction, horizontal motion only
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0.0f, hit.moveDirection.z);

        // Apply the push and take strength into account
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }

}
