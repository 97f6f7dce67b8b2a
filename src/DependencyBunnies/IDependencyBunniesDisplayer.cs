/*
 * Displays the mayor, police chief and new mayor bunnies, each call naming which bunny it acts on.
 * A bunny can be spawned at a position and rotation, shown or hidden, stopped, moved or jumped to
 * a location or toward another bunny, made to talk about the current or next layout, and animated.
 * Moves, jumps and talk return promises so callers can wait for each step; jump duration and start
 * point are optional nullable values. GetBunnyTransform gives the bunny's Transform for direct
 * use.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.Game.DisplayManager;
using RSG;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    public enum DependencyBunnyType
    {
        Mayor,
        PoliceChief,
        NewMayor
    }

    public interface IDependencyBunniesDisplayer : IDisplayer
    {
        void SpawnBunnyAtLocation(DependencyBunnyType bunnyType, Vector3 location, Quaternion rotation);
        void ShowHideBunny(DependencyBunnyType bunnyType, bool show);
        void StopBunnyMovement(DependencyBunnyType bunnyType);

        IPromise MoveBunnyToLocation(DependencyBunnyType bunnyType, Vector3 moveLocation, Quaternion rotation, Vector3? startPoint = null);
        IPromise MoveBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, Vector3? startPoint = null);

        IPromise JumpBunnyToLocation(DependencyBunnyType bunnyType, Vector3 jumpLocation, Quaternion rotation, float? jumpDuration = null, Vector3? startPoint = null);
        IPromise JumpBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, float? jumpDuration = null, Vector3? startPoint = null);

        IPromise BunnyTalk(DependencyBunnyType bunnyType, MayorChatType mayorChatType);

        Transform GetBunnyTransform(DependencyBunnyType bunnyType);

        void AnimateBunny(DependencyBunnyType bunnyType, BunnyAnimationType animationType);
    }
}
