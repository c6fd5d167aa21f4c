/*
 * Delegate type for handlers that receive a highlight state and a zWrite flag.
 */
using UnityEngine;

public delegate void HighlightingEventHandler(bool state, bool zWrite);
