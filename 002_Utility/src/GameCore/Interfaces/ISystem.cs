/*
 * Contract for a system exposing a single parameterless Init method.
 */
using Holoville.GameCore.Components;
using UnityEngine;

namespace Holoville.GameCore.Interfaces
{
    public interface ISystem
    {
        void Init();
    }
}
