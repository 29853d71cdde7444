using UnityEngine;

public class Cam : MonoBehaviour
{
    // The player transform to follow
    public Transform player;

    // Smoothing factor for camera movement
    public float smoothSpeed = 0.125f;

    // Offset to maintain camera distance from player
    public Vector3 offset = new Vector3(0f, 0f, -10f);

    private float constantZ;

    // Start is called once before the first Update after the MonoBehaviour is created
    void Start()
    {
        // Store the initial Z position to maintain it
        constantZ = transform.position.z;

        // Auto-assign player if not set
        if (player == null)
        {
            GameObject playerObj = GameObject.FindWithTag("Player");
            if (playerObj != null)
                player = playerObj.transform;
        }
    }

    // LateUpdate is called after all Update functions
    void LateUpdate()
    {
        if (player == null)
            return;

        // Calculate desired camera position (X and Y centered on player, Z constant)
        Vector3 desiredPosition = new Vector3(
            player.position.x + offset.x,
            player.position.y + offset.y,
            constantZ
        );

        // Smoothly interpolate between current and desired position
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);

        // Apply the new position to the camera
        transform.position = smoothedPosition;
    }
}
