/*
 * Queues timed messages so each one shows after the previous one has ended, with a 0.1 s gap
 * between them. freeAt holds the time the box is next free, and each message schedules its own
 * Show with Invoke. Show and Hide always act on Messages[0], relying on those schedules running in
 * queue order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class MessageBox : SingletonTemporary<MessageBox> {

	public Text UI;
	public GameObject Handler;

	public class Message {
		public string MessageText;
		public float MessageTimer;
		public Message (string text, float timer){
			MessageText = text;
			MessageTimer = timer;
		}
	}

	List <Message> Messages = new List<Message>();
	float freeAt;

	void Show(){
		UI.text = LocalizeMessage (Messages [0].MessageText);
		Handler.SetActive(true);
		// Hides after this message's own duration, and Hide then removes it from the head of the
		// queue.
		Invoke("Hide", Messages[0].MessageTimer);
	}
	void Hide(){
		Handler.SetActive(false);
		Messages.RemoveAt(0);
	}

	public void ShowMessage(string message, float timer){
		// E.g. at Time.time 10 with freeAt 0 and timer 5, start is 10 and freeAt becomes 15.1; a
		// second call at 11 gets an Invoke delay of 4.1.
		float start = Mathf.Max(Time.time, freeAt);
		freeAt = start + timer + 0.1f;
		Messages.Add(new Message(message, timer));
		Invoke("Show", start - Time.time);
	}

	public void ShowMessage(string message){
		  ShowMessage(message, 5f);
	}

	string LocalizeMessage (string message){
		string result = string.Empty;
		// Each space-separated word is replaced by its translation when a term exists, so the
		// result starts with a space and ends with "!".
		string[] words = message.Split(' ');
		for (int i=0;i<words.Length;i++) {
			result += " ";
			string translate;
			result +=  LocalizationManager.TryGetTermTranslation (words[i], out translate) ? translate : words[i];
		}

		return result+"!";
	}

}
