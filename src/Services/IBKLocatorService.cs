/*
 * Maps a BKLocationType to a Vector3 position.
 */
using BoardKings.Types;
using UnityEngine;

namespace BoardKings.Services
{
    public interface IBKLocatorService
    {
        Vector3 GetLocation(BKLocationType location);
    }
}
