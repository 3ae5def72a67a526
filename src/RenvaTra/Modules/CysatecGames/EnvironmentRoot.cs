/*
 * Runs one-shot diagnostics over everything under an environment scene root, each one triggered by
 * ticking a flag in the inspector. The renderer check logs every child renderer, inactive ones
 * included, that uses light probes or reflection probes. It warns instead of logging when the
 * reflection probe mode is anything other than Simple. The scale check warns for each transform
 * that has a renderer on itself or below and whose local scale axes are not all equal. Each flag
 * is cleared as its check runs, so a check repeats only when the flag is ticked again.
 */
using UnityEngine;
using UnityEngine.Rendering;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;
using RenvaTra.Applications;

namespace RenvaTra.Modules.CysatecGames
{
    public class EnvironmentRoot : SceneRoot
    {
        public bool checkRenderers;
        public bool checkUniformScale;

        protected override void OnValidateSceneRoot(OperationResultHandler resultHandler)
        {
            if(checkRenderers)
            {
                // Cleared first so the check runs once per tick of the flag rather than on every
                // validation.
                checkRenderers = false;
                var renderers = GetComponentsInChildren<Renderer>(true);
                foreach(var renderer in renderers)
                {
                    if(renderer.useLightProbes)
                    {
                        Debug.Log(string.Format("Renderer {0} is using Light Probes.", renderer.gameObject));
                    }
                }
                foreach (var renderer in renderers)
                {
                    if (renderer.reflectionProbeUsage != ReflectionProbeUsage.Off)
                    {
                        // Any mode that is neither Off nor Simple gets a warning instead of a
                        // plain log.
                        if (renderer.reflectionProbeUsage != ReflectionProbeUsage.Simple)
                        {
                            Debug.LogWarning(string.Format("Renderer {0} is using Blended Reflection Probes.", renderer.gameObject));
                        }
                        else
                        {
                            Debug.Log(string.Format("Renderer {0} is using Reflection Probes.", renderer.gameObject));
                        }
                    }
                }
            }

            if(checkUniformScale)
            {
                checkUniformScale = false;

                var transforms = GetComponentsInChildren<Transform>(true);
                foreach(var transform in transforms)
                {
                    // Without the true argument this skips inactive descendants, but it does
                    // include the transform itself. A parent with scale (1, 2, 1) over an active
                    // renderer is therefore flagged even if it has no renderer of its own.
                    if(transform.GetComponentsInChildren<Renderer>().Length > 0)
                    {
                        var scale = transform.localScale;
                        if(scale.x != scale.y || scale.x != scale.z || scale.y != scale.z)
                        {
                            Debug.LogWarning("Scale is non uniform on: " + transform.name, transform.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This root holds nothing that needs releasing.
        /// </summary>
        protected override void OnDisposeSceneRoot()
        {
            
        }

    }

}
