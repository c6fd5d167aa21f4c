using UnityEngine;

// The fields of Moving: out along direction * distance and back, waiting waitingTime at each end.
public partial class Moving
{
    public Vector3 direction = Vector3.forward;
    public float distance = 10f;
    public float waitingTime = 1f;
    public float acceleration = 1f;
    public float maxSpeed = 5f;
    // Divides the distance left in MoveTo, so it must never be 0.
    public float amortization = 1f;
    public float endRadius = 0.1f;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private bool inWaiting;
    private bool return2Start;
    private float startWaiting;
    private float speed;
}
