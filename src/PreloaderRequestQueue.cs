/*
 * Declares a RequestQueue subtype that adds no members of its own.
 */
using UnityEngine;

public class PreloaderRequestQueue : RequestQueue {
}
