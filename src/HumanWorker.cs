/*
 * Declares an empty subclass inheriting all behavior from WorkerBase unchanged.
 */
using UnityEngine;

public class HumanWorker : WorkerBase
{
}
