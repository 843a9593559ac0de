/*
 * Delegate signature that maps a QuestBase to a Hashtable.
 */
using System.Collections;

public delegate Hashtable TurboQuestDelegate(QuestBase quest);
