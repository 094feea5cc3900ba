/*
 * Declares key-based storage of string fields and Location collections, plus a trip-in-progress
 * check by key; Location here comes from BribeRia.ModelClasses.
 */
using System.Collections.ObjectModel;
using BribeRia.ModelClasses;

namespace BribeRia.Interfaces
{
    public interface ISharedMemoryStorage
    {
        string GetFieldInMemory(string key);

        void SetFieldInMemory(string key, string value);

        bool IsTripInProgress(string key);

        void SetArrayInMemory(string key,Collection<Location> value);

        Collection<Location> GetArrayInMemory(string key);
    }
}
