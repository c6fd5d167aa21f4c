/*
 * Extends ITransform with an item size, a move item, active item transforms and Reposition.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// IItemLayer
/// </summary>
public interface IItemLayer : ITransform
{
    Vector2 ItemSize{ get;set; }
    IceMoveItem MoveItem{get;}
    List<Transform> ActiveItems{get;}
    void Reposition();
}
