/*
 * Applies a stored color scheme to a scene. The LevelColors asset tints the background image, the
 * fog particles' material and groups of materials. It either writes its ambient light settings to
 * RenderSettings or copies the current ones back into its own fields. Init finds the background
 * image under "bg holder" and the existing fog. UpdateColors calls Init on first use and keeps the
 * results after that. BlockOfMaterials is one group: a color, a multiplier and the materials that
 * receive them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

[Serializable]
public class BlockOfMaterials
{
    /// <summary>
    /// Filled in by UpdateColors from the first material's name.
    /// </summary>
    [HideInInspector, SerializeField]
    public string name;

    public Color color;

    /// <summary>
    /// Written to the _ColorMul shader property only when it differs from 1.
    /// </summary>
    public float colMul = 1f;

    public List<Material> materials = new List<Material>();
}

public class LevelColors : ScriptableObject
{
    public Color bgColor = Color.white;

	public List<BlockOfMaterials> MaterialBlocks = new List<BlockOfMaterials>();

    public Sprite Background;

    //ambient settings
    public bool  writeToAmbientSettings;
    [Range(0f,1f)]
    public float ambientIntencity;
    public AmbientMode   AmbientMode;
    public Color skyColor = Color.white;
    public Color equatorColor = Color.white;
    public Color groundColor = Color.white;
    //Fog
    public bool setFogColor;
    public Color fogColor = Color.white;

    private Image       bg;

    private ParticleSystem   fog;

    /// <summary>
    /// Not serialized, so the lookups run again after the asset is reloaded.
    /// </summary>
    private bool inited;

    public void Init()
    {
        var bgHolder = GameObject.Find("bg holder");
     	if(bgHolder)
		{
        	bg = bgHolder.GetComponentInChildren<Image>();		
		}
		else
		{
			Debug.LogError("bg holder not found!"); 
		}
		var fogObject = PointOfInterest.FindExistingFog();
		// Fog is optional; when none is found, the fog color step is skipped.
		if(fogObject.NotNull())
		{
			fog = fogObject.GetComponent<ParticleSystem>();
		}
       	// Set even when the lookups fail, so a missing bg holder is not searched for again.
       	inited = true;
	}

    public void UpdateColors()
    {
		if(!inited)
		{
       		Init();
		}
    	if(bg)
        {               
			bg.color = bgColor;

            if(Background)
            {
                bg.sprite = Background;
            }
			Utils.SetDirty(bg);
        }

        if(setFogColor && fog.NotNull())
        {
			// Changes the shared material, so every renderer using it takes the fog color.
			fog.GetComponent<Renderer>().sharedMaterial.color = fogColor;
			Utils.SetDirty(fog);
        }

        foreach (BlockOfMaterials b in MaterialBlocks)
        {
            var materials = b.materials;
            if (materials.Count > 0)
            {
                // The block's displayed name follows its first material.
                var forName = materials[0];
                if (forName != null)
                {
                    b.name = forName.name;
                }

                materials.ForEachX(m =>
                {
                    if (m)
                    {
                        Color color = b.color;
                        // The color is assigned only when it differs, avoiding needless material
                        // writes.
                        if (m.color != color)
                            m.color = color;
                        string colorMulProperty = "_ColorMul";
                        // A multiplier of exactly 1 is never written, so the material keeps
                        // whatever _ColorMul it already has.
                        if (m.HasProperty(colorMulProperty) && b.colMul != 1f)
                            m.SetFloat(colorMulProperty, b.colMul);
                    }
                });
            }
        }

        // With writing off, the asset copies the scene's current ambient settings into its own
        // fields instead.
        if(writeToAmbientSettings)
        {
            RenderSettings.ambientIntensity = ambientIntencity;
            RenderSettings.ambientMode = AmbientMode;
            RenderSettings.ambientSkyColor = skyColor;
            RenderSettings.ambientEquatorColor = equatorColor;
            RenderSettings.ambientGroundColor = groundColor;
        }
        else
        {
            ambientIntencity = RenderSettings.ambientIntensity;
            AmbientMode = RenderSettings.ambientMode;
            skyColor = RenderSettings.ambientSkyColor;
            equatorColor = RenderSettings.ambientEquatorColor;
            groundColor = RenderSettings.ambientGroundColor;
        }
	}
}
