/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class InputTest : MonoBehaviour
{
}
