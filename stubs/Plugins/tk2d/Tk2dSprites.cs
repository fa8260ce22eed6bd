// Stand-in for the 2D Toolkit sprite plug-in: tk2dSpriteDefinition, tk2dSpriteCollectionData, tk2dBaseSprite, tk2dSprite, tk2dTextMesh.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection: its name, material and quad geometry (local, in units).</summary>
[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name = "";
	public Material material;
	Material mMaterialInst;
	/// <summary>The runtime material of the sprite (its shared material until an own copy is set).</summary>
	public Material materialInst { get { return mMaterialInst != null ? mMaterialInst : material; } set { mMaterialInst = value; } }
	public Vector3[] positions = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
}

/// <summary>A set of sprites packed into textures; sprites are found by id (index) or name.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];
	public Material[] materialInsts = new Material[0];
	public Texture[] textures = new Texture[0];

	/// <summary>The data for the current platform; this collection holds its own data.</summary>
	public tk2dSpriteCollectionData inst { get { return this; } }

	public bool IsValidSpriteId(int id) { return id >= 0 && id < spriteDefinitions.Length && spriteDefinitions[id] != null; }

	public int GetSpriteIdByName(string name, int defaultValue)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return defaultValue;
	}

	/// <summary>Drops the textures from memory: the materials lose them and the list empties.</summary>
	public void UnloadTextures()
	{
		Material[][] sets = { materials, materialInsts };
		foreach (Material[] set in sets)
			foreach (Material m in set)
				if (m != null) m.mainTexture = null;
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			tk2dSpriteDefinition d = spriteDefinitions[i];
			if (d == null) continue;
			if (d.material != null) d.material.mainTexture = null;
			if (d.materialInst != null) d.materialInst.mainTexture = null;
		}
		textures = new Texture[0];
	}
}

/// <summary>A sprite drawn from a collection, with a tint colour and a scale. Setting a sprite that the
/// collection lacks keeps the current one.</summary>
public abstract class tk2dBaseSprite : MonoBehaviour, tk2dRuntime.ISpriteCollectionForceBuild
{
	/// <summary>Raised when any sprite is destroyed.</summary>
	public static event System.Action<tk2dBaseSprite> OnSpriteDestroy;

	/// <summary>Raised when this sprite shows another sprite.</summary>
	public event System.Action<tk2dBaseSprite> SpriteChanged;

	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] protected int _spriteId = 0;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; Build(); }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			if (value == _spriteId || collection == null || !collection.inst.IsValidSpriteId(value)) return;
			_spriteId = value;
			OnSpriteSet();
		}
	}

	public Color color
	{
		get { return _color; }
		set { if (value != _color) { _color = value; UpdateColors(); } }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { if (value != _scale) { _scale = value; Build(); } }
	}

	/// <summary>The shown sprite's definition, or null when there is no valid sprite.</summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return collection != null && collection.inst.IsValidSpriteId(_spriteId) ? collection.inst.spriteDefinitions[_spriteId] : null; }
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }

	public bool SetSprite(string spriteName)
	{
		if (collection == null) { Debug.LogError("SetSprite - no sprite collection: " + spriteName); return false; }
		int id = collection.inst.GetSpriteIdByName(spriteName, -1);
		if (id == -1) { Debug.LogError("SetSprite - sprite not found in collection: " + spriteName); return false; }
		SetSprite(id);
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection == null || !newCollection.inst.IsValidSpriteId(newSpriteId)) return;
		bool changed = collection != newCollection || _spriteId != newSpriteId;
		collection = newCollection;
		_spriteId = newSpriteId;
		if (changed) OnSpriteSet();
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		int id = newCollection != null ? newCollection.inst.GetSpriteIdByName(spriteName, -1) : -1;
		if (id == -1) { Debug.LogError("SetSprite - sprite not found in collection: " + spriteName); return false; }
		SetSprite(newCollection, id);
		return true;
	}

	void OnSpriteSet()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		Renderer r = GetComponent<Renderer>();
		if (def != null && r != null) r.sharedMaterial = def.materialInst != null ? def.materialInst : def.material;
		Build();
		if (SpriteChanged != null) SpriteChanged(this);
	}

	public bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection) { return collection == spriteCollection; }

	public virtual void ForceBuild() { Build(); }

	public abstract void Build();

	protected virtual void UpdateColors() { }

	protected virtual void OnDestroy() { if (OnSpriteDestroy != null) OnSpriteDestroy(this); }
}

/// <summary>A sprite drawn as a mesh: the definition's quad scaled by `scale`, tinted by `color`.</summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class tk2dSprite : tk2dBaseSprite
{
	Mesh mMesh;

	/// <summary>The built mesh (built now if it was not yet).</summary>
	public Mesh GetMesh()
	{
		if (mMesh == null) Build();
		return mMesh;
	}

	public override void Build()
	{
		if (mMesh == null)
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			mMesh = mf != null ? mf.mesh : new Mesh();
		}
		tk2dSpriteDefinition def = CurrentSprite;
		mMesh.Clear();
		if (def != null)
		{
			Vector3[] v = new Vector3[def.positions.Length];
			for (int i = 0; i < v.Length; i++) v[i] = Vector3.Scale(def.positions[i], _scale);
			mMesh.vertices = v;
			mMesh.uv = def.uvs;
			mMesh.triangles = def.indices;
		}
		UpdateColors();
		mMesh.RecalculateBounds();
	}

	protected override void UpdateColors()
	{
		if (mMesh == null) return;
		Color[] c = new Color[mMesh.vertexCount];
		for (int i = 0; i < c.Length; i++) c[i] = _color;
		mMesh.colors = c;
	}
}

/// <summary>Text drawn from a font; changes show after Commit.</summary>
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	public void Commit() { }
}
