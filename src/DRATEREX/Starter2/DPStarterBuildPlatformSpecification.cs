/*
 * Runs the start-up steps of the platform the game was built for, then signals that the post steps may
 * run. DPStarter subscribes before calling Initialize, so the signal may be raised from within it.
 */
using System;
using DRATEREX.Starter2.Core;
using UnityEngine;

namespace DRATEREX.Starter2
{
    public class DPStarterBuildPlatformSpecification : MonoBehaviour, IDPStarterInitializable
    {
        public event Action OnProcessBuildPlatformPostSteps;

        public void Initialize()
        {
            DPStarterLogHelper.Log("Build platform: " + Application.platform);

            OnProcessBuildPlatformPostSteps?.Invoke();
        }
    }
}
