/*
 * Serializable UnityEvent that carries the product whose configuration changed.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ProductConfigChangedEvent : UnityEvent<ProductBehaviour> {}
