/*
 * Plays the intro with the player's active domino skin. Start loads its texture and face prefab
 * and triggers the background animation; 1.2 seconds later OnRemove starts the intro animation and
 * schedules this object and the background image to be destroyed 5 seconds after that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class IntroDomino : MonoBehaviour {

	public Animator animBgIntro;
	public Animator animIntro;
	public Renderer dominoRender;
	public GameObject goFace;
	public Image bgIntro;
	
	void Start()
	{
        string sDominoFileName = "domino_" + Singleton<GameController>.Instance.UserActiveDominoSkinId.ToString();

		Texture tex = Resources.Load("Image/3_StagePlay/DominoTexture/" + sDominoFileName) as Texture;
		dominoRender.material.mainTexture = tex;

		string sPrefeb_Face = string.Format("Prefab/Face/face_{0}", Singleton<GameController>.Instance.UserActiveDominoSkinId.ToString());
		try
        {
			GameObject go = Util.AddChild(goFace, Resources.Load<GameObject>(sPrefeb_Face));
			// Puts the face prefab instance on the UI layer.
			Util.SetChildLayers(go.transform, "UI", false);
        }
        catch(System.ArgumentException)
        {
            Debug.LogFormat("{0} is not found", sPrefeb_Face);
        }

		if(animBgIntro != null) animBgIntro.SetTrigger("Play");
        Invoke("OnRemove", 1.2f);
	}

    void OnRemove()
    {
		if(animIntro != null) animIntro.SetTrigger("Play");

		Destroy(gameObject, 5.0f);
		Destroy(bgIntro.gameObject, 5.0f);
    }
}
