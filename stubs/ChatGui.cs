// Stand-in for Photon Chat's ChatGui: no chat server, only whether the chat window shows.
using UnityEngine;

public class ChatGui : MonoBehaviour {
	public bool IsVisible = true;
}
