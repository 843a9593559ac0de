/*
 * Subclass of Field that adds and overrides nothing, so behaves as Field.
 */
using UnityEngine;

public class EditorField : Field
{
}
