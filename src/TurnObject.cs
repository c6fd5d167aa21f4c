/*
 * Spins the object each physics step at turn degrees per second about its local axes.
 */
using System;
using UnityEngine;

[Serializable]
public partial class TurnObject : MonoBehaviour
{
    public virtual void FixedUpdate() => transform.Rotate(turn * Time.deltaTime);
}
