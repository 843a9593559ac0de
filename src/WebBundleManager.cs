/*
 * Adds nothing to BundlesManager and inherits all of its behavior.
 */
using UnityEngine;


public class WebBundleManager:BundlesManager
{
}
