/*
 * Component storing a duplicate-free list of Tags on a GameObject, with queries for one tag, any
 * of several, or their intersection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class MultiTag : MonoBehaviour
{
    [SerializeField] private List<Tags> tags = new List<Tags>();

    public List<Tags> Tags { get { return tags; } }

    public bool ContainsTag(Tags tag)
    {
        return this.Tags.Contains(tag);
    }

    public void AddTag(Tags tag)
    {
        if (!ContainsTag(tag))
        {
            tags.Add(tag);
        }
    }

    /// <summary>
    /// The parameter hides the field of the same name, so the lambda checks against the list that
    /// was passed in.
    /// </summary>
    public bool ContainsAnyTagInList(List<Tags> tags)
    {
        return this.Tags.Any(tag => tags.Contains(tag));
    }

    public IEnumerable<Tags> GetAnyTagInLists(List<Tags> tags)
    {
        return Tags.Intersect(tags);
    }
}
