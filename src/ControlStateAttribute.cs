/*
 * Declares a PropertyAttribute with no data that marks fields for a property drawer.
 */
using UnityEngine;

public class ControlStateAttribute : PropertyAttribute
{
}
