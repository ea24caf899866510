/*
 * Declares a replay player that initializes, plays or rewinds to a frame index, pauses and
 * resumes, and loads its data from a binary reader.
 */
using System.IO;
using UnityEngine;
namespace TellaDor.Services.Replay
{
    public interface IReplayPlayer
    {
        void InitPlayer();
        void FinishInitialization();
        void Play(int index);
        void RewindTo(int index);
        void Pause();
        void Unpause();
        void LoadData(BinaryReader reader, int lastIndex);
        void LoadDefaultData(BinaryReader reader);

    }
}
