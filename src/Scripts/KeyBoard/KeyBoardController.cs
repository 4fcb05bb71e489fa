/*
 * Drives an on-screen text keyboard spawned from a prefab. Open instantiates it off-screen, and
 * Init tweens it in, seeds the text and subscribes to AccountManager.returnTips. Key presses
 * arrive as button names in ButtonMessageReceiver, which edits text through the text property so
 * the guide line follows each change. The shift state, the timer kept by Update and the upper
 * limit decide how each key is added. Done tweens the keyboard out and then destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyBoardController : MonoBehaviour
{
		private const int KEYBOARD_HEIGHT = 324;
		private const float DOUBLE_CLICK_LIMIT = 0.25f;
		/// <summary>
		/// The values index SHIFT_NAME, so the two must keep the same order. ON capitalises one key
		/// and then falls back to OFF; CAPS_LOCK stays until shift is pressed again.
		/// </summary>
		enum Shift:int{ON = 0,OFF=1,CAPS_LOCK = 2};
		enum Mode:int{ALPHABET = 0,NUMBER=1};
		private readonly string[] SHIFT_NAME = {
				"btn_kyb_shifton",
				"btn_kyb_shiftoff",
				"btn_kyb_shiftlock"
		};
		
		public bool active;
		public TweenPosition _position;
		public GameObject _alphabetType;
		public GameObject _numberType;
		public UILabel _inputLabel;
		public GameObject _guideLine;
		public GameObject _input;
		private int _upperLimit;
		/// <summary>
		/// Seconds since the last shift press or since Init, increased each frame in Update.
		/// </summary>
		private float _doubleClick;
		
		//Shift
		private Shift _shift;
		[SerializeField]
		private UISprite _shiftImage;
		
		//キーボードの種類のModeで現在のキーボードを判断する
		private Mode _mode;



		//------------------------------------------
		//単語本体を取得、設定する
		//------------------------------------------
		public string text
		{
				get{return _inputLabel.text;}
				set{ChangeText(value);}
		}
		
		
		void Update()
		{
				_doubleClick += Time.deltaTime;
		}


		void OnDestroy()
		{ 
				AccountManager.returnTips -= ReturnTips;
		}



		///<summary>
    /// キーボードを開く
    /// </summary>
		private void Init(string word, int upperLimit, bool hydeInput)
		{
				active = true;
				_position.Play(true);
				text = word;
				_upperLimit = upperLimit;
				name = "keyBoard";
				AccountManager.returnTips += ReturnTips;
				SetMode(Mode.ALPHABET);
				TipsGUI.SetRenderingRect(this.GetComponentInChildren<Camera>());
				_doubleClick = 0;
				// An empty starting word turns shift on so the first letter is capitalised; a
				// non-empty word starts in lowercase.
				if(word!=null && word.Length != 0){
						_shift = Shift.OFF;
						_shiftImage.spriteName = SHIFT_NAME[(int)_shift];
				}else{
						_shift = Shift.ON;
						_shiftImage.spriteName = SHIFT_NAME[(int)_shift];
				}


				if(hydeInput){
						_input.SetActive(false);
				}
		}
		
		

		public static KeyBoardController Open(string word, int upperLimit, bool hydeInput = false)
		{
				GameObject prefab = Resources.Load("Prefab/Item/KeyBoard") as GameObject;
				prefab = Instantiate(prefab, new Vector3(0,2000,-10), Quaternion.identity) as GameObject;
				KeyBoardController k = prefab.GetComponent<KeyBoardController>();
				k.Init(word,upperLimit,hydeInput);
				return k;
		}



		/// <summary>
		/// Both short overloads start empty with a 30-character limit.
		/// </summary>
		public static KeyBoardController Open(bool hydeInput)
		{
				return Open(string.Empty, 30, hydeInput);
		}

		public static KeyBoardController Open()
		{
				return Open(string.Empty, 30, false);
		}

		

		///<summary>
    /// キーボードを閉じる
    /// </summary>
		public IEnumerator Close()
		{
				//メモリぱんぱんになるのでバックを作る　移動アニメーションが終わったらDestroyで消す
				_position.Play(false);

				// Polls once a second until the tween has carried the keyboard to y 0 or below, so
				// the object is destroyed only after it has slid out.
				while(_position.transform.localPosition.y > 0){
						yield return new WaitForSeconds(1);
				}
							
				Destroy(this.gameObject);
		}



		/// <summary>
		/// ちんまいラベルを書く
		/// テキストが入力された場合は、入力バーを書かない場合の位置をずらす
		/// </summary>
		private void ChangeText(string value)
		{
				_inputLabel.text = value;

				if(_inputLabel.text.Length != 0){
			
						// This is the label's rendered width, which puts the guide line just past
						// the last character; y is fixed at 30.
						float length = _inputLabel.relativeSize.x * _inputLabel.transform.localScale.x;
						Vector3 pos = new Vector3(_inputLabel.transform.localPosition.x + length, 30, 0);
						_guideLine.transform.localPosition = pos;

				}
				else{
						Vector3 pos = new Vector3(_inputLabel.transform.localPosition.x, 30, 0);
						_guideLine.transform.localPosition = pos; 
				}
		}









		
		//------------------------------------------
		//以下キーボードの入力を制御
		//カスタマイズしやすいように別メソッド
		//------------------------------------------

		private void BackKeyAction()
		{
				if(text.Length > 0){
						text = text.Substring(0, text.Length - 1);
						// Deleting the last character turns one-shot shift back on, unless caps
						// lock is set.
						if(text.Length == 0 && _shift != Shift.CAPS_LOCK){
								_shift = Shift.ON;
								_shiftImage.spriteName = SHIFT_NAME[(int)_shift];								
						}
				}
		}



		private void DoneKeyAction()
		{
				active = false;
				StartCoroutine(Close());

		}



		private void ShiftKeyAction()
		{
				// A second press within 0.25 s locks caps; otherwise ON and OFF swap, and
				// CAPS_LOCK drops to OFF. Init resets the timer to 0, so a press within 0.25 s of
				// opening also locks caps.
				if(_doubleClick < DOUBLE_CLICK_LIMIT){
						_shift = Shift.CAPS_LOCK;
						_shiftImage.spriteName = SHIFT_NAME[(int)_shift];			
				}
				else{
						if(_shift ==  Shift.OFF)
						{
								_shift = Shift.ON;
								_shiftImage.spriteName = SHIFT_NAME[(int)_shift];			
						}
						else
						{
								_shift = Shift.OFF;
								_shiftImage.spriteName = SHIFT_NAME[(int)_shift];
					
						}
				}

				_doubleClick = 0;
		}

		/// <summary>
		/// Adds a space while under _upperLimit; in the ON state the space uses up the one-shot
		/// shift just as a letter would.
		/// </summary>
		private void SpeceKeyAction()
		{
				if(_shift == Shift.OFF){
						if(text.Length < _upperLimit || text == null){
								text += " ";
						}
				}
				else
				{
						if(text.Length < _upperLimit){
								text += " ";
						
								if(_shift == Shift.ON){
										_shift = Shift.OFF;
										_shiftImage.spriteName = SHIFT_NAME[(int)_shift];																
								}
						}
				}
		}



		/// <summary>
		/// Appends the key name, upper-cased unless shift is OFF, and drops ON to OFF after one
		/// character; with CAPS_LOCK every key stays upper-case.
		/// </summary>
		private void NormalKeyAction(string pushed)
		{
				if(_shift == Shift.OFF){
						DebugPlayMode.Log(pushed);
						if(text.Length < _upperLimit || text == null){
								text += pushed;
						}
				}
				else
				{
						if(text.Length < _upperLimit){
								text += pushed.ToUpper();
						
								if(_shift == Shift.ON){
										_shift = Shift.OFF;
										_shiftImage.spriteName = SHIFT_NAME[(int)_shift];																
								}
						}
				}

		}













		//------------------------------------------
		//キーボードのボタンが押された時の通知
		//------------------------------------------
		private void ButtonMessageReceiver(string buttonName)
		{
				switch (buttonName) {
						case "done":
								DoneKeyAction();
								break;
					
						case "back":
								BackKeyAction();
								break;
					
						case "space":
								SpeceKeyAction();					
								break;
					
						case "shift":
								ShiftKeyAction();					
								break;
				
				    case "change":
								if(_mode == Mode.ALPHABET){
										
										SetMode(Mode.NUMBER);
				
								}else{
										
										SetMode(Mode.ALPHABET);
								}
								break;
				
						// Any name not listed here is the key's own character and is typed as
						// text.
						default:
								NormalKeyAction(buttonName);
								break;
				}
		}




		private void SetMode(Mode mode)
		{
				if(mode == Mode.ALPHABET){
						_alphabetType.SetActive(true);
						_numberType.SetActive(false);
				
				}else{
						_numberType.SetActive(true);
						_alphabetType.SetActive(false);
				}

				_mode = mode;
		}





		/// <summary>
		/// True when the text is null or holds only space characters; other whitespace counts as
		/// content.
		/// </summary>
		public bool NoneWardCheck()
		{
				if(text == null){
						return true;
				}
				string replacedString = text.Replace(" ",string.Empty);
				return replacedString.Length == 0 ? true : false;
		}


		private void ReturnTips()
		{			
				Destroy(gameObject);		       
		}

}
