/*
 * Declares two parameterless UnityEvent types, marked serializable so Inspector fields can hold
 * them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ActivateEvent : UnityEvent {}

[Serializable]
public class ChangeEvent : UnityEvent{}
