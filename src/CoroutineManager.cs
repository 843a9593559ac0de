/*
 * Runs iterator coroutines on its own schedule, driven by calls to UpdateAllCoroutines with the
 * current frame and time. Nodes live in a doubly linked list with the newest at the head, and each
 * node records what it waits for. UpdateCoroutine advances a node's iterator and sets its next
 * wait from the value yielded.
 */
using System;
using System.Collections;

public class CoroutineManager : MonoSingleton<CoroutineManager> {
	CoroutineNode first;
	int currentFrame = 0;
	float currentTime = 0.0f;

	public CoroutineNode StartCoroutine(IEnumerator fiber) {
		if (fiber == null) {
			return null;
		}

		CoroutineNode newCoroutine = new CoroutineNode(fiber);

		AddCoroutine(newCoroutine);

		return newCoroutine;
	}

	public void StopAll() {
		// Dropping the head detaches every node at once without marking any as finished.
		first = null;
	}

	public bool HasCoroutines() {
		return first != null;
	}

	public void UpdateAllCoroutines(int frame, float time) {
		currentFrame = frame;
		currentTime = time;

		CoroutineNode next;
		for (CoroutineNode coroutine = first; coroutine != null; coroutine = next) {
			// The next node is read first because finishing a coroutine unlinks it and clears
			// listNext.
			next = coroutine.listNext;
			if (coroutine.waitForFrame > 0 && frame >= coroutine.waitForFrame) {
				coroutine.waitForFrame = -1;
				UpdateCoroutine(coroutine);
			} else if (coroutine.waitForTime > 0.0f && time >= coroutine.waitForTime) {
				coroutine.waitForTime = -1.0f;
				UpdateCoroutine(coroutine);
			} else if (coroutine.waitForCoroutine != null && coroutine.waitForCoroutine.finished) {
				coroutine.waitForCoroutine = null;
				UpdateCoroutine(coroutine);
			} else if (coroutine.waitForFrame == -1 && coroutine.waitForTime == -1.0f && coroutine.waitForCoroutine == null) {
				UpdateCoroutine(coroutine);
			}
		}
	}

	void UpdateCoroutine(CoroutineNode coroutine) {
		IEnumerator fiber = coroutine.fiber;
		if (coroutine.fiber.MoveNext()) {
			object yielded = fiber.Current;
			// A null yield waits one frame; an int waits that many frames, a float that many
			// seconds, and a CoroutineNode until that coroutine finishes. Example: yielding 2.0f
			// at time 10 sets waitForTime to 12.
			if (yielded == null) {
				yielded = 1;
			}
			if (yielded.GetType() == typeof(int)) {
				coroutine.waitForFrame = (int)yielded;
				coroutine.waitForFrame += currentFrame;
			} else if (yielded.GetType() == typeof(float)) {
				coroutine.waitForTime = (float)yielded;
				coroutine.waitForTime += (float)currentTime;
			} else if (yielded.GetType() == typeof(CoroutineNode)) {
				coroutine.waitForCoroutine = (CoroutineNode)yielded;
			} else {
				throw new ArgumentException("CoroutineScheduler: Unexpected coroutine yield type: " + yielded.GetType());
			}
		} else {
			coroutine.finished = true;
			RemoveCoroutine(coroutine);
		}
	}

	void AddCoroutine(CoroutineNode coroutine) {
		if (first != null) {
			coroutine.listNext = first;
			first.listPrevious = coroutine;
		}
		first = coroutine;
	}

	void RemoveCoroutine(CoroutineNode coroutine) {
		if (first == coroutine) {
			first = coroutine.listNext;
		} else if (coroutine.listNext != null) {
			coroutine.listPrevious.listNext = coroutine.listNext;
			coroutine.listNext.listPrevious = coroutine.listPrevious;
		} else if (coroutine.listPrevious != null) {
			coroutine.listPrevious.listNext = null;
		}
		coroutine.listPrevious = null;
		coroutine.listNext = null;
	}
}

public class CoroutineNode {
	public CoroutineNode listPrevious;
	public CoroutineNode listNext;
	public IEnumerator fiber;
	public bool finished;
	public CoroutineNode waitForCoroutine;
	public int waitForFrame = -1;
	public float waitForTime = -1.0f;

	public CoroutineNode(IEnumerator _fiber) {
		fiber = _fiber;
	}
}
