using UnityEngine;

public partial class TurnObject
{
    // Degrees per second about each axis.
    public Vector3 turn = new Vector3(0f, 90f, 0f);
}
