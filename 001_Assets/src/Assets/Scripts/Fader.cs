/*
 * Fades whole object hierarchies by temporarily swapping every renderer material onto a fade
 * shader and animating material alpha. FadeOut first records each material's original shader in
 * savedShaders, keyed by object, then renderer, then material, and then fades alpha down from 1.
 * FadeIn fades alpha back up to 1, restores the recorded shaders and drops the object's entry.
 * FadeObject only acts on objects that already have an entry, so FadeOut must come before FadeIn
 * for the same object. An object counts as faded out exactly while it has an entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Fader : MonoBehaviour {
    [SerializeField]
    Shader fadeShader;

    /// <summary>
    /// Per faded object, the original shader of every material instance on each child renderer;
    /// this is what RestoreShadersForObject writes back.
    /// </summary>
    Dictionary<GameObject, Dictionary<Renderer, Dictionary<Material, Shader>>> savedShaders;

    /// <summary>
    /// Static, so it is shared by all Fader instances and is set in Awake.
    /// </summary>
    static int mainTexId;

    void Awake() {
        savedShaders = new Dictionary<GameObject, Dictionary<Renderer, Dictionary<Material, Shader>>>();
        mainTexId = Shader.PropertyToID("_MainTex");
    }

    void GenerateShaderMapForObject(GameObject obj) {
        var renderers = new Dictionary<Renderer, Dictionary<Material, Shader>>();
        // Dictionary.Add throws if the object already has an entry, so fading out an object twice
        // without a FadeIn in between raises an ArgumentException.
        savedShaders.Add(obj, renderers);

        Renderer[] objRenderers = obj.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in objRenderers) {
            var materials = new Dictionary<Material, Shader>();

            // Reading renderer.materials creates copies of the materials rather than using the shared ones,
            // so the result is cached instead of reading it more than once.
            var rendererMaterials = r.materials;
            
            renderers.Add(r, materials);
            
            foreach (Material m in rendererMaterials) {
                // The shader is recorded before it is swapped, so restoring returns the material
                // to its own shader.
                materials.Add(m, m.shader);

                int[] propertyIds = m.GetTexturePropertyNameIDs();
                // Materials with no texture properties keep their own shader, but they are still
                // recorded and still get their colour set during the fade.
                if (propertyIds.Length >= 1) {
                    Texture texture = m.GetTexture(propertyIds[0]);
                    
                    m.shader = fadeShader;
                    // The first texture the material reports is copied into _MainTex so the fade
                    // shader samples the same image.
                    m.SetTexture(mainTexId, texture);
                }
            }
        }
    }

    void RestoreShadersForObject(GameObject obj) {
        if (!savedShaders.ContainsKey(obj)) return;

        foreach (KeyValuePair<Renderer, Dictionary<Material, Shader>> p in savedShaders[obj]) {
            foreach (KeyValuePair<Material, Shader> p2 in p.Value) {
                p2.Key.shader = p2.Value;
            }
        }

        savedShaders.Remove(obj);
    }

    List<Material> GetMaterialListForObject(GameObject obj) {
        var tree = savedShaders[obj];

        var materials = new List<Material>();

        foreach (KeyValuePair<Renderer, Dictionary<Material, Shader>> p in tree) {
            foreach (KeyValuePair<Material, Shader> p2 in p.Value) {
                materials.Add(p2.Key);
            }
        }

        return materials;
    }

    IEnumerator FadeObject(GameObject obj, float fadeDuration, float startFade, float targetFade) {
        if (!savedShaders.ContainsKey(obj)) {
            yield break; // don't attempt to change the opacity of any objects that don't have shaders applied to them
        }

        List<Material> materials = GetMaterialListForObject(obj);

        // A zero or negative duration skips the animation and applies the target alpha at once.
        if (fadeDuration < 0 || Mathf.Approximately(fadeDuration, 0)) {
            foreach (Material mat in materials) {
                // The colour is forced to white, so any tint the material had is replaced and only
                // alpha varies.
                mat.color = new Color(1, 1, 1, targetFade);
            }

            yield break;
        }

        float fadeTime = 0.0f;

        float t = fadeTime / fadeDuration;

        float alpha = Mathf.Lerp(startFade, targetFade, t);

        // The alpha applied in each frame was computed on the previous pass, so the first frame
        // shows startFade. For example, with a duration of 1 and 0.25 s frames, the frames show
        // 0%, 25%, 50% and 75% of the way, then the loop ends.
        while (t < 1) {
            fadeTime += Time.deltaTime;

            foreach (Material mat in materials) {
                mat.color = new Color(1, 1, 1, alpha);
            }

            t = fadeTime / fadeDuration;
            alpha = Mathf.Lerp(startFade, targetFade, t);

            yield return null;
        }

        // Sets the exact target, because the last lerp value can fall short of it.
        foreach (Material mat in materials) {
            mat.color = new Color(1, 1, 1, targetFade);
        }
    }

    public IEnumerator FadeOut(GameObject obj, float fadeDuration, float fadeOutLimit = 0) {
        GenerateShaderMapForObject(obj);
        yield return StartCoroutine(FadeObject(obj, fadeDuration, 1, fadeOutLimit));
    }

    public IEnumerator FadeIn(GameObject obj, float fadeDuration, float fadeOutLimit = 0) {
        yield return StartCoroutine(FadeObject(obj, fadeDuration, fadeOutLimit, 1));

        RestoreShadersForObject(obj);
    }

    public IEnumerator FadeInAll(float fadeDuration) {
        foreach (KeyValuePair<GameObject, Dictionary<Renderer, Dictionary<Material, Shader>>> p in savedShaders) {
            // Every recorded object fades from 0 to 1 regardless of the limit used when it faded
            // out, and all the fades run at the same time.
            StartCoroutine(FadeObject(p.Key, fadeDuration, 0, 1));
        }

        yield return new WaitForSeconds(fadeDuration);

        // Create a separate list since we'll restore shaders above for each faded object and callling the restore function will remove objects from savedShaders
        foreach (GameObject obj in savedShaders.Keys.ToList()) {
            RestoreShadersForObject(obj);
        }
    }

    public bool IsObjectFadedOut(GameObject obj) {
        return savedShaders.ContainsKey(obj);
    }
}
