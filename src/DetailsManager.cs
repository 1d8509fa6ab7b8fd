using UnityEngine;

//adjust details of the world (environment of the table, cubes, reflections, etc.)
//global script accessible from everywhere
public class DetailsManager : Singleton<DetailsManager> {
	private Cubemap cubeMap;
	private Skybox skybox;
	
	public GameObject[] objectsWithRefleciton;			//table parts - cushions, body, inner borders, ...
	public float shininess           = 0.8f;
	public float reflectionCoefficient = 0.1f;
	public float diffusion           = 0.75f;

	public override void Awake(){
		base.Awake();
		SetSkybox();
	}
	
	public void SetSkybox() {
		// Needs Camera.main at Awake. A null skybox just means the cubemap camera's own sky is not
		// replaced.
		skybox = Camera.main.GetComponent<Skybox>();
	}
	
	/// <summary>
	/// Both branches set the same material properties. Only true renders the cubemap, made on its
	/// first call; false assigns the one from an earlier call, or none.
	/// </summary>
	public void SetHighDetailsEnabled(bool value) {
		//for each ball find the Sphere model (GameObject Sphere) and adjust material's properties
		System.Action<GameObject,bool> adjustObject = delegate(GameObject target, bool adjustProperties) {
			// Renderer.materials gives this renderer's own material instances, so the shared
			// material assets are not changed.
			for(int i = 0; i<target.GetComponent<Renderer>().materials.Length; ++i) {
				if(adjustProperties) {
					target.GetComponent<Renderer>().materials[i].SetFloat("_Shininess", shininess);
					target.GetComponent<Renderer>().materials[i].SetFloat("_ReflectCoefficient", reflectionCoefficient);
					target.GetComponent<Renderer>().materials[i].SetFloat("_Diffusion", diffusion);
				}
				
				if(target.GetComponent<Renderer>().materials[i].HasProperty("_Cube")) {
					target.GetComponent<Renderer>().materials[i].SetTexture("_Cube", cubeMap);
				}
			}
		};
		
		//if high details are enabled, objects have to be rendered to cubemap texture and passed into their shader
		if(value) {
			//create cubemap
			if(cubeMap == null)
				cubeMap = new Cubemap(64, TextureFormat.ARGB32, false);

			//create cubemap camera
			GameObject cubeCamGo = new GameObject("CubemapCamera", typeof(Camera));
			 // The temporary camera is hidden from the hierarchy and scene saves, and it is
			 // destroyed right after rendering.
			 cubeCamGo.hideFlags = HideFlags.HideAndDontSave;
			 cubeCamGo.transform.position = new Vector3(0, Constants.Table.height, 0);
			 cubeCamGo.transform.rotation = Quaternion.identity;
			 cubeCamGo.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
			 // The reflection is rendered once, so objects on the "Dynamic" layer are left out of
			 // it.
			 cubeCamGo.GetComponent<Camera>().cullingMask = ~(1 << LayerMask.NameToLayer("Dynamic"));
			 cubeCamGo.GetComponent<Camera>().nearClipPlane = 0.001f;
			 cubeCamGo.GetComponent<Camera>().farClipPlane = 1000;
			
			//copy existing skybox if exists
			if(skybox != null) {
				Skybox cubeSkybox = cubeCamGo.AddComponent<Skybox>();
				cubeSkybox.material = skybox.material;
			}
			
			//render and destroy object
			cubeCamGo.GetComponent<Camera>().RenderToCubemap(cubeMap);
			DestroyImmediate(cubeCamGo);
			
			//adjust balls
			foreach(GameObject ball in Singleton<Game>.Instance.ballObjects) {
				// Balls must have a child named "Sphere". Table parts only get the cubemap, not
				// the shading values.
				adjustObject(ball.transform.Find("Sphere").gameObject, true);
			}
			
			//adjust table parts
			foreach(GameObject part in objectsWithRefleciton) {
				adjustObject(part, false);
			}
		} else {
			foreach(GameObject ball in Singleton<Game>.Instance.ballObjects) {
				adjustObject(ball.transform.Find("Sphere").gameObject, true);
			}
			foreach(GameObject part in objectsWithRefleciton) {
				adjustObject(part, false);
			}
		}
	}
}
