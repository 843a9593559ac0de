/*
 * Delegate signature that maps an ObjectBase to a Hashtable.
 */
using System.Collections;

public delegate Hashtable TurboObjectDelegate(ObjectBase obj);
