/*
 * Lets other code set a material's outline width, color and alpha through three write-only
 * properties. Awake finds the material: the assigned one, else the SpriteRenderer's, else the UI
 * Image's. It then caches the shader property IDs. With no material, or with one that lacks the
 * width property, it logs an error and destroys only this component.
 */
using UnityEngine;

public class AllIn1OutlineProperty : MonoBehaviour
{
	[Space]
	[SerializeField]
	private bool applyModulo;

	[Space]
	[SerializeField]
	[Header("If missing will search object Sprite Renderer or UI Image")]
	private Material mat;

	[SerializeField]
	private string numericPropertyName = "_OutlinePixelWidth";

	[SerializeField]
	private string outlineColorPropertyName = "_OutlineColor";

	[SerializeField]
	private string outlineAlphaPropertyName = "_OutlineAlpha";

	[SerializeField]
	private float modulo = 1f;

	private int propertyShaderID;

	private int colorPropertyShaderID;

	private int alphaPropertyShaderID;

	/// <summary>
	/// The setters do nothing when no material was found. They use the IDs cached in Awake, so they
	/// must not run before Awake.
	/// </summary>
	public int PixelWidth
	{
		set
		{
			if (mat != null)
			{
				mat.SetInt(propertyShaderID, value);
			}
		}
	}

	public Color OutlineColor
	{
		set
		{
			if (mat != null)
			{
				mat.SetColor(colorPropertyShaderID, value);
			}
		}
	}

	public float OutlineAlpha
	{
		set
		{
			if (mat != null)
			{
				mat.SetFloat(alphaPropertyShaderID, value);
			}
		}
	}

	public void Awake()
	{
		if (mat == null)
		{
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer != null)
			{
				mat = spriteRenderer.material;
			}
			else
			{
				UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
				if (image != null)
				{
					mat = image.material;
				}
			}
		}
		if (mat == null)
		{
			DestroyComponentAndLogError(base.gameObject.name + " has no valid Material, deleting All1TextureOffsetOverTIme component");
		}
		else if (mat.HasProperty(numericPropertyName))
		{
			propertyShaderID = Shader.PropertyToID(numericPropertyName);
			colorPropertyShaderID = Shader.PropertyToID(outlineColorPropertyName);
			alphaPropertyShaderID = Shader.PropertyToID(outlineAlphaPropertyName);
		}
		else
		{
			DestroyComponentAndLogError(base.gameObject.name + "'s Material doesn't have a " + numericPropertyName + " property");
		}
	}

	private void DestroyComponentAndLogError(string logError)
	{
		Debug.LogError(logError);
		Object.Destroy(this);
	}
}
