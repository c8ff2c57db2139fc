/*
 * Runs a branching conversation loaded from table rows for a named scene, all through static
 * state, so only one conversation can be active at a time. BeginDialogue builds nodes with
 * LoadData, links them with ConnectNodes, then publishes the start node as a NodeData snapshot.
 * Next steps through the lines of the current node and then follows the chosen comment's outNode,
 * raising OnNodeChange or, at a path end, OnEnd. EndDialogue resets the shared state and must run
 * before the next BeginDialogue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AtticDialogueManager : MonoBehaviour
{
    [SerializeField]
    static string _diagName;

    private static List<DialogueNode> _diagNodes;         //A List of dialogue node

    /// <summary>
    /// The node the conversation is on; Next, SetNode and CheckIsFinalNodeOfDiag all read it
    /// together with nodeData.
    /// </summary>
    static DialogueNode currentPlayerStep;
    /// <summary>
    /// Counts rows with an actor name; it only grows inside LoadData and is set back to zero in
    /// EndDialogue.
    /// </summary>
    static int _diagNodeCount = 0;
    /// <summary>
    /// BeginDialogue starts at the node whose ID equals this value, so the table must hold a node
    /// with ID -1.
    /// </summary>
    static int startPoint = -1;

    public static bool isActive;                        //Is there Dialogue?

    public delegate void NodeChange(NodeData data);    //Event when the player moves to a new node
    public static event NodeChange OnNodeChange;     //Subscribe to this event with your UI object

    public static event NodeChange OnEnd;    //Subscribe to this event with your UI object

    public static NodeData nodeData;

    /// <summary>
    /// Snapshot handed to UI subscribers; comments, audios, extraData, commentTypes and creferences
    /// are parallel arrays indexed by commentIndex.
    /// </summary>
    public class NodeData
    {
        public bool isPlayer;
        public bool isEnd;
        public int nodeID;
        public string actor;
        public string[] comments;
        public Comment[] creferences;
        public string[] extraData;
        public string[] audios;
        public AtticCommentType[] commentTypes;
        public int commentIndex;
        public bool dirty;

        public NodeData()
        {
            isPlayer = true;
            isEnd = false;
            nodeID = -1;
            commentIndex = 0;
        }

        public NodeData(NodeData nd)
        {
            isPlayer = nd.isPlayer;
            isEnd = nd.isEnd;
            nodeID = nd.nodeID;
            actor = nd.actor;
            comments = nd.comments;
            extraData = nd.extraData;
            audios = nd.audios;
            commentTypes = nd.commentTypes;
            commentIndex = nd.commentIndex;
            dirty = nd.dirty;
        }
    }

    /// <summary>
    /// One speaker turn holding one or more comments, which are either consecutive lines or player
    /// choices.
    /// </summary>
    public class DialogueNode
    {
        public List<Comment> comment;
        public int ID;
        public string actor;
        public AtticCommentType commentType;
        public bool isPlayer;
        // 캐릭터 얼굴 이미지
        public string extraImage;

        public DialogueNode()
        {
            comment = new List<Comment>();
        }

        public DialogueNode(int comSize, int id, string tag)
        {
            comment = new List<Comment>();
            ID = id;
            actor = tag;

            for (int i = 0; i < comSize; i++)
            {
                comment.Add(new Comment());
            }
        }

        /// <summary>
        /// Copies share the same Comment objects, so edits to a comment show through both nodes; a
        /// null source leaves comment as null.
        /// </summary>
        public DialogueNode(DialogueNode n)
        {
            if (n == null) { return; }
            this.ID = n.ID;
            this.actor = n.actor;
            this.isPlayer = n.isPlayer;
            this.comment = new List<Comment>();
            foreach (Comment c in n.comment)
            {
                comment.Add(c);
            }
        }
    }

    public class Comment
    {
        public string text;
        public string extraData;
        /// <summary>
        /// Set by ConnectNodes to the node that owns this comment.
        /// </summary>
        public DialogueNode inputSet;
        public DialogueNode outNode;
        /// <summary>
        /// Raw link read from the table; ConnectNodes turns it into outNode.
        /// </summary>
        public int outNodeIndex;
        public AtticCommentType commentType;
        public string audios;

        public Comment()
        {
            text = "";
            extraData = "";
            outNode = null;
        }

        public Comment(DialogueNode id)
        {
            outNode = null;
            inputSet = id;
            text = "Comment...";
            extraData = "ExtraData...";
        }

        public Comment(Comment c)
        {
            if (c == null) { return; }
            this.text = c.text;
            this.extraData = c.extraData;
            this.commentType = c.commentType;
            this.audios = c.audios;
            this.inputSet = c.inputSet;
            this.outNode = c.outNode;
        }
    }

    /// <summary>
    /// Groups consecutive rows into nodes: a row with an actor name opens a new node, and every row
    /// adds a comment to the node opened most recently. For rows A(actor), B(no actor), C(actor)
    /// this gives two nodes, the first with comments A and B, the second with C.
    /// </summary>
    private static void LoadData(string sceneName)
    {
        List<AtticDiagData> diagDatas = TableDataManager.Instance.FindAtticDiagData(sceneName);

        foreach (var data in diagDatas)
        {
            if (data.actorName != "")
            {
                // The count is used only to pre-create the right number of empty nodes before
                // filling them.
                _diagNodeCount++;
            }
        }

        var loadedDiag = new List<DialogueNode>();

        for (int i = 0; i < _diagNodeCount; i++)
        {
            DialogueNode dialogueNode = new DialogueNode();
            loadedDiag.Add(dialogueNode);
        }

        int index = -1;
        for(int i = 0; i < diagDatas.Count; i++)
        {
            if(diagDatas[i].actorName != "")
            {
                index++;
                loadedDiag[index].ID = diagDatas[i].nodeIndex;
                loadedDiag[index].isPlayer = diagDatas[i].isPlayer;
                loadedDiag[index].actor = Localization.Get(diagDatas[i].actorName, true);
            }

            Comment comment = new Comment();
            // Table text stores line breaks as the two characters backslash and n; they are turned
            // into real newlines here.
            comment.text = Localization.Get(diagDatas[i].strComment, true).Replace(@"\n", "\n");
            comment.extraData = diagDatas[i].extraData;
            comment.commentType = diagDatas[i].commentType;
            comment.outNodeIndex = diagDatas[i].outNodeIndex;
            comment.audios = diagDatas[i].audios;
            loadedDiag[index].comment.Add(comment);
        }
        _diagNodes = loadedDiag;
    }

    /// <summary>
    /// Each call either moves to the next line of the current node or, after its last line, jumps
    /// to the following node. A node with three comments returns commentIndex 0, 1, 2 across calls,
    /// and the call after that follows the outNode of comment[0].
    /// </summary>
    public static NodeData Next()
	{
		if (!isActive)
		{ //Prevents ppl from calling this method without any dialogue being loaded
			Debug.LogError("You must call the 'BeginDialogue()' method before calling the 'Next()' method!");
			return null;
		}

		int commentIndex = 0;
		if (currentPlayerStep != null)
		{
			// Maps the selected entry of the snapshot back to its position in the live node; this
			// works because creferences holds the node's own Comment objects.
			commentIndex = currentPlayerStep.comment.IndexOf(nodeData.creferences[nodeData.commentIndex]);
		}

		if (currentPlayerStep != null)
		{
			//Dialogue ends when we reach the end of our dialogue path
			if (currentPlayerStep.isPlayer == true)
			{
				if (currentPlayerStep.comment[commentIndex].outNode == null)
				{
					nodeData.isEnd = true;
					if (OnEnd != null)
					{
						OnEnd(nodeData);
					}
					return nodeData;
				}
			}
			else if (currentPlayerStep.comment[0].outNode == null && nodeData.commentIndex == nodeData.comments.Length - 1)
			{
				nodeData.isEnd = true;
				if (OnEnd != null)
				{
					OnEnd(nodeData);
				}
				return nodeData;
			}
		}
		//Defines if this "comment" have comment, or just 1.
		if (nodeData.comments.Length != 0)
		{
			if(nodeData.commentIndex != nodeData.comments.Length -1)
			{
				nodeData.commentIndex++;
				if (OnNodeChange != null)
				{
					OnNodeChange(nodeData);
				}
				return nodeData;
			}
		}
		// Lines of a non-player node all advance along the link of the first comment.
		currentPlayerStep = currentPlayerStep.comment[0].outNode;//Advance the flow
		nodeData = GetNodeDataForPlayer(currentPlayerStep);
		if (OnNodeChange != null)
		{
			OnNodeChange(nodeData);
		}
		return nodeData;
	}

    /// <summary>
    /// Applies the same end-of-path test as Next but changes no state and raises no event, so the
    /// UI can ask before advancing.
    /// </summary>
    public static bool CheckIsFinalNodeOfDiag()
    {
        if (!isActive)
        { //Prevents ppl from calling this method without any dialogue being loaded
            Debug.LogError("A dialogue doesn't begin!");
            return false;
        }

        int commentIndex = 0;
        if (currentPlayerStep != null)
        {
            commentIndex = currentPlayerStep.comment.IndexOf(nodeData.creferences[nodeData.commentIndex]);
        }

        if (currentPlayerStep != null)
        {
            //Dialogue ends when we reach the end of our dialogue path
            if (currentPlayerStep.isPlayer == true)
            {
                if (currentPlayerStep.comment[commentIndex].outNode == null)
                {
					return true;
                }
            }
            else if (currentPlayerStep.comment[0].outNode == null && nodeData.commentIndex == nodeData.comments.Length - 1)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// Returns null when data is missing, when nodeData is still set from a conversation not closed
	/// with EndDialogue, or when no node matches startPoint.
	/// </summary>
	public static NodeData BeginDialogue(string diagName)
	{
		LoadData(diagName);
		ConnectNodes();

		if (_diagNodes == null)
		{
			Debug.Log("Loading Dialogue Data was failed.");
			return null;
		}

		isActive = true;
		_diagName = diagName;

		// This check comes after loading and setting isActive, so the new nodes and the active
		// flag remain in place even when null is returned.
		if (nodeData != null)
		{
			Debug.LogError("You forgot to call 'EndDialogue()' on last conversation!");
			return null;
		}

		int index = -1;
		for (int i = 0; i < _diagNodes.Count; i++)
		{
			if (startPoint == _diagNodes[i].ID)
			{
				index = i;
				break;
			}
		}
		if (index == -1)
		{
			Debug.LogError("Start point not found! Check your IDs!");
			return null;
		}

		currentPlayerStep = _diagNodes[index];
		nodeData = GetNodeDataForPlayer(currentPlayerStep);
		if (OnNodeChange != null)
		{
			OnNodeChange(nodeData);
		}

		return nodeData;
	}

	public static void EndDialogue()
    {
        ClearDiagNode();
        _diagNodeCount = 0;
        nodeData = null;
        isActive = false;
        currentPlayerStep = null;
    }
	
	/// <summary>
	/// Sets every slot to null, walking from the last index down.
	/// </summary>
	private static void ClearDiagNode()
	{
		if (_diagNodes == null)
		{
			return;
		}
		int i = _diagNodes.Count;
		while (i > 0)
		{
			var item = _diagNodes[--i];
			_diagNodes[i] = null;
			_diagNodes.Remove(item);
		}
	} 

	/// <summary>
	/// Jumps straight to the node with the given ID; if several share it, the last one in the list
	/// wins. The snapshot is rebuilt, so commentIndex starts at 0 again.
	/// </summary>
	public static NodeData SetNode(int id)
	{
		if (!isActive)
		{
			Debug.LogError("You must call the 'BeginDialogue()' method before calling this method!");
			return null;
		}

		bool hasSetTheNode = false;
		for (int i = 0; i < _diagNodes.Count; i++)
		{
			if (_diagNodes[i].ID == id)
			{
				currentPlayerStep = _diagNodes[i];
				hasSetTheNode = true;
			}
		}
		if (!hasSetTheNode)
		{
			Debug.LogError("Could not find a Node with ID " + id);
			return null;
		}
		nodeData = GetNodeDataForPlayer(currentPlayerStep);

		if (OnNodeChange != null)
		{
			OnNodeChange(nodeData);
		}
		return nodeData;
	}

	/// <summary>
	/// Builds a fresh snapshot with commentIndex 0, keeping the arrays aligned so that entry i of
	/// each one describes comment i.
	/// </summary>
	private static NodeData GetNodeDataForPlayer(DialogueNode diagNode)
	{
		NodeData myNode = new NodeData();

		myNode.isPlayer = diagNode.isPlayer;
		myNode.isEnd = false;
		myNode.nodeID = diagNode.ID;
		myNode.comments = GetOptions(diagNode);
		myNode.audios = GetAudios(diagNode);

		List<Comment> referencedata = new List<Comment>();
		foreach (Comment comment in diagNode.comment)
		{
			referencedata.Add(comment);
		}
		myNode.creferences = referencedata.ToArray();
		myNode.extraData = GetExtraData(diagNode);

		myNode.commentIndex = 0;
		myNode.actor = diagNode.actor;
		myNode.dirty = false;

		myNode.commentTypes = GetPlayerCommentTypes(diagNode);
		return myNode;
	}

	private static string[] GetOptions(DialogueNode diagNode)
	{
		List<string> commentData = new List<string>();
		if (diagNode == null)
		{
			return commentData.ToArray();
		}

		for (int i = 0; i < diagNode.comment.Count; i++)
		{
			commentData.Add(diagNode.comment[i].text);
		}
		return commentData.ToArray();
	}

	private static string[] GetAudios(DialogueNode diagNode)
	{
		List<string> audioData = new List<string>();
		if (diagNode == null)
		{
			return audioData.ToArray();
		}

		for (int i = 0; i < diagNode.comment.Count; i++)
		{
			audioData.Add(diagNode.comment[i].audios);
		}
		return audioData.ToArray();
	}

	/// <summary>
	/// Comments without extra data get an empty string so the array length still matches comments.
	/// </summary>
	private static string[] GetExtraData(DialogueNode diagNode)
	{
		List<string> commentData = new List<string>();
		if (diagNode == null)
		{
			return commentData.ToArray();
		}

		for (int i = 0; i < diagNode.comment.Count; i++)
		{
			if (diagNode.comment[i].extraData.Length > 0)
			{
				commentData.Add(diagNode.comment[i].extraData);
			}
			else
			{
				commentData.Add(string.Empty);
			}
		}
		return commentData.ToArray();
	}
	private static AtticCommentType[] GetPlayerCommentTypes(DialogueNode diagNode)
	{
		List<AtticCommentType> messageTypes = new List<AtticCommentType>();

		foreach (Comment comment in diagNode.comment)
		{
			messageTypes.Add(comment.commentType);
		}
		return messageTypes.ToArray();
	}

	/// <summary>
	/// Must run after LoadData. outNodeIndex 0 or more is a position in _diagNodes, in load order
	/// and not a node ID; -99 links the comment back to its own node; any other negative value
	/// leaves outNode null, which Next treats as the end of the path.
	/// </summary>
	private static void ConnectNodes()
	{
		for (int i = 0; i < _diagNodes.Count; i++)
		{
			for (int j = 0; j < _diagNodes[i].comment.Count; j++)
			{
				_diagNodes[i].comment[j].inputSet = _diagNodes[i];
				if (_diagNodes[i].comment[j].outNodeIndex >= 0)
				{
					_diagNodes[i].comment[j].outNode = _diagNodes[_diagNodes[i].comment[j].outNodeIndex];
				}
				else if (_diagNodes[i].comment[j].outNodeIndex == -99)
				{
					_diagNodes[i].comment[j].outNode = _diagNodes[i];
				}
				else
				{
					_diagNodes[i].comment[j].outNode = null;
				}
			}
		}
	}
}
