/*
 * Extension that tests a tag through the MultiTag on the object or an ancestor, returning false
 * when no MultiTag is found.
 */
using UnityEngine;

public static class MultiTagUtils
{
    public static bool HasTag(this GameObject go, Tags tagToCheck)
    {
        var multiTag = FindMultiTagComponent(go);
        return multiTag != null && multiTag.Tags.Contains(tagToCheck);
    }

    private static MultiTag FindMultiTagComponent(GameObject gameObject)
    {
        return gameObject.GetComponentInParent<MultiTag>() ?? gameObject.GetComponent<MultiTag>();
    }
}
