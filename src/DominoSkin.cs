/*
 * Drives one domino skin entry in a selectable list. Reload hides the entry and brings it back
 * after a delay staggered by its index, then shows it as locked or unlocked depending on whether
 * the GameController's owned-skin list holds its id. Unlocked entries show their name and, if the
 * skin is active, a check mark beside it. Turning the toggle on records this skin as active and
 * saves user data, while turning it off returns the animator to idle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DominoSkin : MonoBehaviour {

	public int      index;
	public Text 	txtName;
	public Image    icon;
	public RectTransform 	rtChecked;
	public Animator	_animator;

	public Toggle	_toggle;
	private	int		_skinId;

	public Color DOMINO_SKIN_COLOR_UNLOCKED = new Color( 1f, 1f, 1f, 1f );
	public Color DOMINO_SKIN_COLOR_LOCKED 	= new Color( 0.32549020470f, 0.32549020470f, 0.32549020470f, 1f );

	public int SkinId{
		get { return _skinId; }
		set { _skinId = value; }
	}

	public void Reload(){
		gameObject.SetActive (false);
		_animator.enabled = false;
		// The method is called by name, so renaming RunStart breaks this call; index 3 waits 0.3
		// seconds, which staggers the entries.
		Invoke ("RunStart", index * 0.1f);
	}

	void RunStart ()
	{
		gameObject.SetActive (true);
		_animator.enabled = true;

		// A skin id of 999 keeps the entry hidden.
		if ( _skinId == 999 ) {
			gameObject.SetActive ( false );
		} else {
			gameObject.SetActive ( true );
		}

		rtChecked.gameObject.SetActive ( false );

		if( Singleton<GameController>.Instance.UserDominoSkinList.Contains(_skinId) ){
				// unlocked skin


				_toggle.interactable = true;
				icon.color = DOMINO_SKIN_COLOR_UNLOCKED;

				txtName.text = Singleton<GameController>.Instance.DominoSkinNameDictionary[_skinId];

				StartCoroutine( RunChecked() );
		} else {
				// locked skin		

				_toggle.interactable = false;
				icon.color = DOMINO_SKIN_COLOR_LOCKED;

				txtName.text = "???";
		}
		
	}

	IEnumerator RunChecked(){
		// wait for update index
		yield return new WaitForEndOfFrame ();

		if ( Singleton<GameController>.Instance.UserActiveDominoSkinId == _skinId ){
			
			rtChecked.gameObject.SetActive( true );
			
			RectTransform rtName = txtName.GetComponent<RectTransform>();
			// A name 200 units wide gives fX = 127, so the mark sits at x = -127 at the name's
			// height.
			float fX = rtName.sizeDelta.x / 2 + 27;
			rtChecked.anchoredPosition = new Vector2 ( -fX, rtName.anchoredPosition.y );
		}
	}

	public void OnSelected( bool bChecked ){

		if ( bChecked ) {
			// selected

			if ( !_animator.GetCurrentAnimatorStateInfo(0).IsName ( "Selected" ) ) {
				_animator.SetTrigger( "Selected" );
				SoundManager.PlayButtonPressed ( 0 );
			}

			rtChecked.gameObject.SetActive( true );
		
			RectTransform rtName = txtName.GetComponent<RectTransform>();
			float fX = rtName.sizeDelta.x / 2 + 27;
			rtChecked.anchoredPosition = new Vector2 ( -fX, rtName.anchoredPosition.y );

			Singleton<GameController>.Instance.UserActiveDominoSkinId = _skinId;
			Singleton<GameController>.Instance.SetUserData();
		} else {
			// back to idle

			if ( !_animator.GetCurrentAnimatorStateInfo(0).IsName ( "Idle" ) ) {
				_animator.SetTrigger ( "Idle" );		
			}

			rtChecked.gameObject.SetActive( false );
		}

	}


}
