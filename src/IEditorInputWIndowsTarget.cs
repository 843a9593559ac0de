/*
 * Receiver of an input window's result: the entered text or a cancel.
 */
using UnityEngine;

public interface IEditorInputWIndowsTarget
{
    void on_cancel_input();
    void on_input(string text);
};
