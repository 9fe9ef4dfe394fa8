/*
 * ClearAll is a static call with an empty body, so calling it has no effect.
 */
using UnityEngine;

public static class ClearNotificationWrapper {
    
    public static void ClearAll()
    {
        
	}
}
