/*
 * Tracks played locution ids in a list. SetPlayed appends without checking, so an id played twice
 * appears twice. CanPlayAgain removes one occurrence, and AlreadyPlayed stays true until every
 * copy is gone. Log returns null rather than a list.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Machine;

namespace MojoSharp.Context
{
    public class PlayedLocutionSet : IVirtualMachineComponent
    {
        private List<string> locutionIds;

        public void Init()
        {
            locutionIds = new List<string>();
        }

        public void Destroy()
        {
            locutionIds?.Clear();
            locutionIds = null;
        }

        public void SetPlayed(string id)
        {
            locutionIds.Add(id);
        }

        public void CanPlayAgain(string id)
        {
            if(AlreadyPlayed(id))
            {
                locutionIds.Remove(id);
            }
        }

        public bool AlreadyPlayed(string id)
        {
            return locutionIds.Contains(id);
        }

        public void Clear()
        {
            locutionIds.Clear();
        }

        public List<string> Log()
        {
            return null;
        }
    }
}
