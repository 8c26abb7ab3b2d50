/*
 * Defines the data that cutscenes are read into and the actors that play them. A Cutscene parsed
 * from JSON holds an ordered screenplay; each element carries an optional spoken line and the
 * actions for each actor key. An actor is first given its CutscenePlayer through initialize. It
 * then receives its actions in perform, runs them in its "anim" coroutine and sets ete to the
 * seconds that run should take. setToEnd skips the actor straight to its final state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Spine;
using LitJson;

[Serializable]
public class CutsceneLine
{
	public string speaker{ get; private set; }
	public string text{ get; private set; }
	public string icon{ get; private set; }

	public CutsceneLine(string speaker, string text, string icon)
	{
		this.speaker = speaker;
		this.text = text;
		this.icon = icon;
	}

	public override string ToString()
	{
		string rtv = "[speaker=" + speaker + ", text=" + text;
		if(!string.IsNullOrEmpty(icon))
		{
			rtv += ", icon=" + icon;
		}
		rtv += "]";

		return rtv;
	}
}

[Serializable]
public class ScreenplayElement
{
	public CutsceneLine line{ get; private set; }
	public Dictionary<string,List<string>> anim{ get; private set; }

	/// <summary>
	/// Reads an optional "line" object (speaker, text, icon, each defaulting to empty) and an
	/// "anim" array of one-key objects, grouping the values by key in array order. For example,
	/// [{"a":"walk"},{"a":"speak"},{"b":"fadein"}] gives a→[walk, speak] and b→[fadein].
	/// </summary>
	public ScreenplayElement(JsonData data)
	{
		if(((IDictionary)data).Contains("line"))
		{
			line = new CutsceneLine(
				JsonToValue.String(data["line"],"speaker",string.Empty),
				JsonToValue.String(data["line"],"text",string.Empty),
				JsonToValue.String(data["line"],"icon",string.Empty)
			);
		}
		else
		{
			line = null;
		}

		anim = new Dictionary<string, List<string>>(); 
		if(((IDictionary)data).Contains("anim"))
		{
			for(int i = 0; i < data["anim"].Count; i++)
			{
				string key = getFirstKey(data["anim"][i]);
				// A repeated key appends to its existing list, so every list holds at least one
				// entry, which ToString relies on when it reads Value[0].
				if(!anim.ContainsKey(key))
				{
					anim.Add(key, new List<string>());
				}
				anim[key].Add(JsonToValue.String(data["anim"][i],key,string.Empty));
			}
		}
	}

	/// <summary>
	/// Returns the first key of a JSON object, or an empty string when the object has no keys; in
	/// that case the values are grouped under the empty key.
	/// </summary>
	private string getFirstKey(JsonData data)
	{
		foreach(string key in ((IDictionary)data).Keys)
		{
			return key;
		}

		return string.Empty;
	}

	public override string ToString()
	{
		string rtv = string.Empty;

		if(line != null)
		{
			rtv += "line=" + line.ToString() + ", ";
		}

		rtv += "anim=[";

		foreach(KeyValuePair<string,List<string>> kvp in anim)
		{
			rtv += "{" + kvp.Key + ": " + kvp.Value[0];
			for(int i = 1; i < kvp.Value.Count; i++)
			{
				rtv += ", " + kvp.Value[i];
			}
			rtv += "}";
		}

		rtv += "]";

		return rtv;
	}
}

// this class is used for database reader only
[Serializable]
public class Cutscene
{
	public string id{get; private set;}
	public string[] actors{ get; private set; }
	public ScreenplayElement[] screenplay{ get; private set; }

	public Cutscene(JsonData data)
	{
		id = JsonToValue.String(data,"id",string.Empty);
		actors = JsonToValue.StringArray(data,"Actors",null);
		// "Screenplay" is indexed directly and must be present, whereas "Actors" falls back to
		// null.
		screenplay = new ScreenplayElement[data["Screenplay"].Count];
		for(int i = 0; i < data["Screenplay"].Count; i++)
		{
			screenplay[i] = new ScreenplayElement(data["Screenplay"][i]);
		}
	}
}

public class CutsceneActor : MonoBehaviour
{
	protected CutscenePlayer cutscenePlayer{ get; private set; }
	public float ete{ get; protected set; }

	public virtual void initialize(CutscenePlayer cutscenePlayer)
	{
		this.cutscenePlayer = cutscenePlayer;
	}

	public virtual void perform(List<string> actions)
	{
		// Started by name so that setToEnd can stop it with the matching StopCoroutine(string),
		// which only halts coroutines that were started by name.
		StartCoroutine("anim");
	}

	protected virtual int getActionPriority(string action)
	{
		Debug.LogWarning("CutsceneActor: Get undefined cutscene action for " + transform.name + " (" + action + ")");
		// Unknown actions get int.MaxValue, so they can never win a lowest-priority selection that
		// starts from int.MaxValue.
		return int.MaxValue;
	}

	protected virtual IEnumerator anim()
	{
		yield return null;
	}

	public virtual void setToEnd()
	{
		StopCoroutine("anim");
	}
}

public class CutsceneAvatar : CutsceneNPC
{
	private Villager villager;

	public int country;
	public People.Gender gender;
	public People.Data.Avatar avatar;

	public override void initialize(CutscenePlayer cutscenePlayer)
	{
		base.initialize(cutscenePlayer);

		// Builds a People from fixed values plus the serialized gender and avatar, then hands it
		// to the Villager on this object together with the country.
		People p = new People(new People.Data(
			0, gender, string.Empty, People.Profession.valueHolder, 1, 1, -1, Element.none,1f,1f,1f,1f,1, new int[]{ -1, -1, -1 }, avatar
			),null,null,null);
		villager = GetComponent<Villager>();
		villager.initialize(p, country, false);
	}

	private void Update()
	{
		// Advances sAnim by the frame time every frame.
		sAnim.Update(Time.deltaTime);
	}
}
public class CutsceneCameraman : CutsceneActor
{
	private CameraControl cameraCtrl;
	private string movement;

	public override void initialize(CutscenePlayer cutscenePlayer)
	{
		cameraCtrl = CameraControl.getRuntime();
		base.initialize(cutscenePlayer);
	}

	public override void perform(List<string> actions)
	{
		// Keeps the action with the lowest priority value; unrecognised actions never win, and if
		// none is recognised movement stays empty and no coroutine starts.
		movement = string.Empty;
		int minPriority = int.MaxValue;
		int tempPriority;
		foreach(string action in actions)
		{
			tempPriority = getActionPriority(action);
			if(tempPriority < minPriority)
			{
				minPriority = tempPriority;
				movement = action;
			}
		}
		if(movement != string.Empty)
		{
			base.perform(actions);
		}
	}

	protected override int getActionPriority(string action)
	{
		switch(action)
		{
		case "fadeout":
			return (int)CutActionPriority.fadeout;
		case "fadein":
			return (int)CutActionPriority.fadein;
		default:
			return base.getActionPriority(action);
		}
	}

	protected override IEnumerator anim()
	{
		switch(movement)
		{
		case "fadeout":
			ete = 0.8f;
			// The fade runs as its own coroutine while anim returns at once; ete = 0.8 tells the
			// caller how long the fade should take.
			StartCoroutine(cameraCtrl.fadeOut());
			break;
		case "fadein":
			ete = 0.8f;
			StartCoroutine(cameraCtrl.fadeIn());
			break;
		}

		yield return null;
	}

	public override void setToEnd()
	{
		base.setToEnd();
		// Forces the fader into the end state of the chosen fade: black after a fadeout,
		// transparent after a fadein.
		switch(movement)
		{
		case "fadeout":
			cameraCtrl.resetFaderToBlack();
			break;

		case "fadein":
			cameraCtrl.resetFaderToTransparent();
			break;
		}
	}
}
public class CutsceneGaDa : CutsceneNPC
{
	protected override IEnumerator anim()
	{
		switch(movement)
		{
		// "set" jumps straight to the end position and idles. speak comes after setToEnd because
		// setToEnd empties the speech bubble. Code before the next yield still runs after anim
		// stops itself.
		case "set":
			sAnim.state.SetAnimation(0,"haha",true);
			ete = 0f;
			setToEnd();
			speechBubble.speak(speech);
			break;

		case "run":
			// Speeds are in units per second; for example, a run from x = -5 to x = 0 takes 5 /
			// 2.5 = 2 seconds, which move stores in ete.
			moveClipName = "enter";
			moveSpeed = 2.5f;
			yield return StartCoroutine("move");
			break;

		case "walk":
			moveClipName = "enter";
			moveSpeed = 1.9f;
			yield return StartCoroutine("move");
			break;

		case "likeable":
			setAnim(likeable);
			break;

		case "fulfilled":
			setAnim(fulfilled);
			break;

		case "calm":
			setAnim(calm);
			break;

		case "sad":
			setAnim(sad);
			break;

		case "disgust":
			setAnim(disgust);
			break;

		case "angry":
			setAnim(angry);
			break;

		case "suprise":
			setAnim(suprise);
			break;

		case "happy":
			setAnim(happy);
			break;

		case "speak":
			setAnim(speak);
			break;
		}
	}

	public override void setToEnd()
	{
		// Stops any move in progress, clears the bubble, snaps to endPosition and turns to face
		// the CutscenePlayer: the sprite is flipped when it stands to the player's right. The idle
		// "haha" loop is then queued.
		StopCoroutine("move");

		speechBubble.speak(string.Empty);

		StopCoroutine("anim");
		transform.position = endPosition;
		if(transform.position.x > cutscenePlayer.transform.position.x)
		{
			transform.localScale = new Vector3(-1f,1f,1f);
		}
		else
		{
			transform.localScale = new Vector3(1f,1f,1f);
		}
		sAnim.state.AddAnimation(0,"haha",true,0f);
	}

	protected override void setAnim(CutsceneNPCanimSetting c)
	{
		// A repeatTime of 0 loops the clip. Otherwise the clip plays repeatTime times and then the
		// idle loop follows; for example, 3 gives one SetAnimation, two queued repeats and "haha".
		// Values of 1 or less play the clip once.
		if(c.repeatTime == 0)
		{
			sAnim.state.SetAnimation(0,c.clipName,true);
		}
		else
		{
			sAnim.state.SetAnimation(0,c.clipName,false);
			for(int i = 1; i < c.repeatTime; i++)
			{
				sAnim.state.AddAnimation(0,c.clipName,false,0f);
			}
			sAnim.state.AddAnimation(0,"haha",true,0f);
		}
		ete = c.ete;
	}

	protected override IEnumerator move()
	{
		transform.position = startPosition;
		float direction;
		if(startPosition.x < endPosition.x)
		{
			transform.localScale = new Vector3(1f,1f,1f);
			direction = 1f;
		}
		else
		{
			transform.localScale = new Vector3(-1f,1f,1f);
			direction = -1f;
		}
		sAnim.state.SetAnimation(0,moveClipName,true);

		// ete is the travel time, distance divided by moveSpeed; the loop moves by speed × frame
		// time until that time has passed.
		ete = Mathf.Abs(endPosition.x - startPosition.x) / moveSpeed;

		float timer = Time.deltaTime;
		while(timer < ete)
		{
			transform.position += Vector3.right * direction * moveSpeed * Time.deltaTime;
			timer += Time.deltaTime;
			yield return null;
		}
		// Snaps to the exact target, removing any overshoot or undershoot left by frame-time
		// steps.
		transform.position = endPosition;
		if(transform.position.x > cutscenePlayer.transform.position.x)
		{
			transform.localScale = new Vector3(-1f,1f,1f);
		}
		else
		{
			transform.localScale = new Vector3(1f,1f,1f);
		}
		sAnim.state.SetAnimation(0,"haha",true);
	}
}
public class CutsceneHint : CutsceneActor
{
	private SpriteRenderer spriteRenderer;

	public override void initialize(CutscenePlayer cutscenePlayer)
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		base.initialize(cutscenePlayer);
	}

	/// <summary>
	/// Only a "show" action starts the hint; any other list leaves it untouched.
	/// </summary>
	public override void perform(List<string> actions)
	{
		string action = string.Empty;
		foreach(string a in actions)
		{
			if(a == "show")
			{
				action = a;
				break;
			}
		}
		if(action != string.Empty)
		{
			base.perform(actions);
		}
	}

	protected override IEnumerator anim()
	{
		ete = 2f;
		spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
		spriteRenderer.enabled = true;

		// Placed at the CutscenePlayer's position, one unit toward negative z.
		transform.position = cutscenePlayer.transform.position + Vector3.back;
		float timer = 0f;
		while(timer < 1f)
		{
			// Dividing by 0.4 makes the fade-in last 0.4 seconds; the 1.6-second wait after it
			// brings the total to the 2 seconds given in ete.
			timer += Time.deltaTime / 0.4f;
			if(timer > 1f)
			{
				timer = 1f;
			}
			spriteRenderer.color = new Color(1f, 1f, 1f, timer);
			yield return null;
		}

		yield return new WaitForSeconds(1.6f);
	}

	public override void setToEnd()
	{
		base.setToEnd();
		StartCoroutine(fadeOut());
	}

	private IEnumerator fadeOut()
	{
		float alpha = spriteRenderer.color.a;
		while(alpha > 0)
		{
			// Fades from whatever alpha it currently has at the same rate, so a half-visible hint
			// (alpha 0.5) takes 0.2 seconds to vanish before the renderer is disabled.
			alpha -= Time.deltaTime / 0.4f;
			if(alpha < 0)
			{
				alpha = 0;
			}
			spriteRenderer.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}
		spriteRenderer.color = new Color(0f, 0f, 0f, 0f);
		spriteRenderer.enabled = false;
	}
}
[Serializable]
public class CutsceneNPCanimSetting
{
	public string clipName;
	public AudioClip sound;
	/// <summary>
	/// Read by setAnim: 0 means loop the clip, otherwise it is the number of plays before returning
	/// to idle.
	/// </summary>
	public int repeatTime;
	public float ete;
}
