// Stand-in for Unity's rendering side (renderers, materials, meshes, textures, Camera, ParticleSystem):
// nothing is drawn, the state the game sets is kept and read back.
using System;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
	}
}

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public Material(Shader shader)
		{
		}

		internal Material Copy()
		{
			return (Material)MemberwiseClone();
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		readonly Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(m_pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
			{
				Array.Copy(colors, row * blockWidth, m_pixels, (y + row) * width + x, blockWidth);
			}
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }

		public void Clear()
		{
			vertices = null;
			uv = null;
			triangles = null;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material m_instance;

		public Material sharedMaterial { get; set; }
		public string sortingLayerName { get; set; }
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }

		// the renderer's own copy of its shared material, made on first read (it becomes the shared one)
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial != m_instance)
				{
					m_instance = sharedMaterial.Copy();
					sharedMaterial = m_instance;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_instance = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth { get; set; }
		public float endWidth { get; set; }

		// a detached trail has nothing left to fade here, so it goes at once
		public bool autodestruct
		{
			set
			{
				if (value && transform.parent == null)
				{
					Destroy(gameObject);
				}
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; }

		// the object named "Main Camera", else the first camera
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Host.s_objects)
				{
					Camera cam = go.activeInHierarchy ? (Camera)go.m_components.Find(c => c is Camera) : null;
					if (cam != null && go.name == "Main Camera")
					{
						return cam;
					}
					first = first ?? cam;
				}
				return first;
			}
		}

		// orthographic: the view is orthographicSize*2 high around the camera position, scaled to the screen
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float halfHeight = orthographicSize;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Vector3((p.x - c.x + halfWidth) / (2f * halfWidth) * Screen.width,
				(p.y - c.y + halfHeight) / (2f * halfHeight) * Screen.height, p.z - c.z);
		}
	}

	// emits no particles: a played system is "running" only until time passes, then it is finished
	public class ParticleSystem : Component
	{
		float m_time;
		float m_resumedAt;
		bool m_playing;
		bool m_paused;

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
		}

		public bool loop { get { return false; } }
		public int particleCount { get { return 0; } }
		public float time { get { return m_time + (m_playing && !m_paused ? Time.time - m_resumedAt : 0f); } }
		public bool isPlaying { get { return m_playing && !m_paused && time <= 0f; } }
		public bool isPaused { get { return m_paused; } }

		public void Play()
		{
			if (!m_playing || m_paused)
			{
				m_time = m_paused ? time : 0f;
				m_resumedAt = Time.time;
			}
			m_playing = true;
			m_paused = false;
		}

		public void Pause()
		{
			m_time = time;
			m_paused = true;
		}

		public void Stop()
		{
			m_time = time;
			m_playing = false;
			m_paused = false;
		}

		public void Clear()
		{
		}

		public int GetParticles(Particle[] particles)
		{
			return 0;
		}

		public void SetParticles(Particle[] particles, int size)
		{
		}
	}
}
