/*
 * Builds a textured quad mesh from a size, a pivot, a texture rect and a repeat count. Awake
 * caches the MeshFilter and MeshRenderer, and Start then builds the mesh before setting the
 * texture wrap mode. When pixel-correct and a main camera exists, the size comes from the
 * texture's pixel dimensions divided by 128. ScrollRatio and ScrollDelta are only stored here and
 * are read by the camera's parallax step.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[AddComponentMenu("Sprites/Physics2dSprite")]
[ExecuteInEditMode]

public class Physics2dSprite : MonoBehaviour
{

    public float ScrollDelta
    {
        get
        {
			return _scrollDelta;
        }
    }

	public float ScrollRatio
    {
        get
        {
            return _scrollRatio;
        }
    }

    [SerializeField]
    protected float _scrollDelta;
    [SerializeField]
    protected float _scrollRatio;
    protected MeshFilter _meshFilter;
    protected MeshRenderer _meshRenderer;

    [SerializeField]
    protected Vector2 _size = Vector2.one;
    public Vector2 Size { get { return _size; } }
    [SerializeField]
    protected Vector2 _zero = Vector2.one / 2;

    [SerializeField]
    protected Rect _textureCoords = Rect.MinMaxRect(0, 0, 1, 1);

    [SerializeField]
    protected bool _pixelCorrect = true;

    /// <summary>
    /// Any value other than (1, 1) switches the texture to Repeat wrapping and scales the vertex
    /// extents and the maximum U.
    /// </summary>
    [SerializeField]
    protected Vector2 _repeatSprite = Vector2.one;

    [SerializeField]
    public bool Retina = true;



    protected void Awake()
    {
        _meshFilter = GetComponent<MeshFilter>();
        _meshRenderer = GetComponent<MeshRenderer>();
    }
    void Start()
    {
        Init();
    }

    void Update()
    {
       
    }

    protected void Init()
    {
        InitializeMesh();
        InitTexture();
    }

    protected void InitTexture()
    {
        if (_meshRenderer.sharedMaterial == null)
            return;
        Texture t = _meshRenderer.sharedMaterial.mainTexture;
        if (t == null)
            return;
        t.wrapMode = (_repeatSprite) == Vector2.one ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
    }

    protected static Mesh CreateMesh(Vector2 size, Vector2 zero, Rect textureCoords, Vector2 repeatSprite)
    {
        Physics2dCamera cam = Camera.mainCamera != null ? Camera.mainCamera.GetComponent<Physics2dCamera>() : null;
        // Only for repeated sprites, and only with a Physics2dCamera: shrinks the top V edge by one
        // point's worth of texture, e.g. height 2 at Ppm 64 gives 1/128.
        float magicUV = ((repeatSprite) != Vector2.one && cam != null) ? 1.0f / (size.y * cam.Ppm) : 0;
        
        // The corners run bottom-left, top-left, top-right and bottom-right. The two triangles
        // share the 0–2 diagonal.
        Vector3[] vertices = {
            new Vector3(0.0f, 0.0f, 0.0f),
            new Vector3(0.0f, size.y*repeatSprite.y, 0.0f),
            new Vector3(size.x*repeatSprite.x, size.y*repeatSprite.y , 0.0f),
            new Vector3(size.x*repeatSprite.x, 0.0f, 0.0f)
        };
        var offset = (Vector3)Vector2.Scale(zero, size);
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] -= offset;
        }

        // V is flipped with 1 - y, so the texture rect counts rows from the top. U max is
        // multiplied by the repeat count, but V is not.
        Vector2[] uv = {
           new Vector2(textureCoords.xMin, 1-textureCoords.yMax),
            new Vector2(textureCoords.xMin, 1-textureCoords.yMin-magicUV),
            new Vector2(textureCoords.xMax*repeatSprite.x , 1-textureCoords.yMin-magicUV),
            new Vector2(textureCoords.xMax*repeatSprite.x , 1-textureCoords.yMax)
        };

        int[] triangles = {
            0, 1, 2, 
            0, 2, 3, 
        };

        return new Mesh { vertices = vertices, uv = uv, triangles = triangles };
    }

    protected void InitializeMesh()
    {
        Camera camera = Camera.main;
        // This overwrites the serialized size. Without a material or texture, TextureSize is zero,
        // so the rect stays normalized and the size becomes its width and height in the 0–1 range.
        if (_pixelCorrect && camera != null)
        {
            _size.x = NonNormalizedTextureCoords.width;
            _size.y = NonNormalizedTextureCoords.height;
        }

        _meshFilter.mesh = CreateMesh(_size, _zero, _textureCoords, _repeatSprite);
    }

    protected Vector2 TextureSize
    {
        get
        {
            if (_meshRenderer == null)
                return Vector2.zero;
            Material m = _meshRenderer.sharedMaterial;
            if (m == null)
                return Vector2.zero;
            Texture t = m.mainTexture;
            if (t == null)
                return Vector2.zero;
            Physics2dCamera cam = Camera.mainCamera.GetComponent<Physics2dCamera>();
            float Modificator = cam != null && cam.Ppm >= 255 ? 128 : 128;
            // Texture pixels are divided by 128 to give world units, e.g. a 256×128 texture gives
            // 2×1. Any missing renderer, material or texture yields zero.
            return new Vector2(t.width / Modificator, t.height / Modificator);
        }
    }

    protected Rect NonNormalizedTextureCoords
    {
        get
        {
            // Scales the normalized rect by the texture's world size: 0 to 0.5 across a
            // 256-pixel-wide texture becomes 0 to 1.
            Rect coords = _textureCoords;
            var size = TextureSize;
            if (size != Vector2.zero)
            {
                coords.xMin *= size.x;
                coords.xMax *= size.x;
                coords.yMin *= size.y;
                coords.yMax *= size.y;
            }
            return coords;
        }
    }
}
