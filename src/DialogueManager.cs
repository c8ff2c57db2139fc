/*
 * Loads a named dialogue from table rows into a graph of nodes and walks it one step at a time for
 * a UI. LoadData turns rows into DialogueNode objects with Comment lines, and ConnectNodes links
 * each comment to its target node. BeginDialogue picks the start node; Next, SetNode and
 * CheckIsFinalNodeOfDiag then read and move the shared static state (currentPlayerStep, nodeData,
 * isActive). Each step is handed out as a NodeData snapshot through OnNodeChange. OnEnd fires when
 * the path runs out. Calls must go BeginDialogue, then Next or SetNode, then EndDialogue, because
 * all state is static and a leftover nodeData blocks the next BeginDialogue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DialogueManager : MonoBehaviour
{
    [SerializeField]
    private static string _diagName;
    /// <summary>
    /// Nodes of the loaded dialogue in table order; a comment's outNodeIndex is a position in this
    /// list, not a node ID.
    /// </summary>
    private static List<DialogueNode> _diagNodes;
    /// <summary>
    /// Node whose lines are on screen; Next follows the outNode links of its comments.
    /// </summary>
    private static DialogueNode currentPlayerStep;
    public static bool isActive;
    /// <summary>
    /// Snapshot handed to listeners; it stays non-null from BeginDialogue until EndDialogue, and
    /// BeginDialogue refuses to start while it is set.
    /// </summary>
    public static NodeData nodeData;
    public static event NodeChange OnNodeChange;
    public static event NodeChange OnEnd;

    /// <summary>
    /// Static counter that LoadData adds to and only EndDialogue resets to 0.
    /// </summary>
    private static int _diagNodeCount = 0;
    /// <summary>
    /// BeginDialogue opens at the node whose ID equals this value, so a dialogue table must contain
    /// a node with ID -1.
    /// </summary>
    private static int startPoint = -1;

    /// <summary>
    /// Builds _diagNodes in two passes: first it counts rows with a file name and creates that many
    /// empty nodes, then it fills those nodes and attaches one Comment per row.
    /// </summary>
    private static void LoadData(string sceneName)
    {
        List<DialogueData> ddlist = TableDataManager.Instance.FindDialogueData(sceneName);

        foreach (DialogueData dd in ddlist)
        {
            // Only rows with a non-empty fileName start a node; other rows just add another line
            // to the node before them.
            if (dd.fileName != "")
            {
                _diagNodeCount++;
            }
                    
        }

        _diagNodes = new List<DialogueNode>();
        for (int i = 0; i < _diagNodeCount; i++)
        {
            DialogueNode newNode = new DialogueNode();
            _diagNodes.Add(newNode);
        }

        // Position of the most recently started node, so that rows without a file name attach to
        // it.
        int index = -1;

        for (int i = 0; i < ddlist.Count; i++)
        {
            if (ddlist[i].fileName != "")
            {
                index++;

                _diagNodes[index].ID = ddlist[i].nodeIndex;
                _diagNodes[index].isPlayer = ddlist[i].isPlayer;
                _diagNodes[index].isRight = ddlist[i].isRight;
                _diagNodes[index].diagType = (DiagType)ddlist[i].diagType;
                _diagNodes[index].isInfo = ddlist[i].isInfo;
                _diagNodes[index].actor = Localization.Get(ddlist[i].actorName, true);
                _diagNodes[index].fileName = ddlist[i].fileName;
                _diagNodes[index].extraImage = ddlist[i].extraImage;
            }
            // Every row, including one that starts a node, adds one comment. Example: rows
            // A(file), B(""), C(file) give node 0 comments A and B, and node 1 comment C.
            DialogueManager.Comment newCom = new DialogueManager.Comment();
            
            // Table text stores line breaks as a literal backslash-n, which is turned into a real
            // newline here.
            newCom.text = Localization.Get(ddlist[i].strComment, true).Replace("\\n", "\n");
            newCom.extraData = ddlist[i].extraData;
            newCom.expression = ddlist[i].expression;
            newCom.outNodeIndex = ddlist[i].outNodeIndex;
            newCom.audios = ddlist[i].audios;
            _diagNodes[index].comment.Add(newCom);
            
            

        }

        return;

    }

    /// <summary>
    /// Moves one step. A non-player node shows its lines one by one and then follows its first
    /// comment's link; a player node follows the link of the comment at nodeData.commentIndex. When
    /// the path ends it sets isEnd, fires OnEnd and returns the same nodeData, leaving isActive set
    /// until EndDialogue.
    /// </summary>
    public static NodeData Next()
    {
        if (!isActive)
        {
            Debug.LogError("You must call the 'BeginDialogue()' method before calling the 'Next()' method!");
            return null;
        }

        int refId = 0;
        if (currentPlayerStep != null)
        {
            // Finds where the selected line sits in the node's own comment list by reference,
            // through the Comment objects stored in creferences.
            refId = currentPlayerStep.comment.IndexOf(nodeData.creferences[nodeData.commentIndex]);
        }


        // 현재 할당된 key가 마지막 list의 데이터인 경우, string이 출력되지 않음
        if(currentPlayerStep != null)
        {
            if(currentPlayerStep.isPlayer)
            {
                // For a player node, the chosen reply having no target ends the dialogue.
                if (currentPlayerStep.comment[refId].outNode == null)
                {
                    nodeData.isEnd = true;
                    if (OnEnd != null)
                        OnEnd(nodeData);

                    return nodeData;
                }
            }

            else
            {
                // For a non-player node, the dialogue ends only once its last line is shown and
                // its first comment has no target.
                if (currentPlayerStep.comment[0].outNode == null)
                {
                    if(nodeData.commentIndex == nodeData.comments.Length - 1)
                    {
                        nodeData.isEnd = true;
                        if (OnEnd != null)
                            OnEnd(nodeData);

                        return nodeData;
                    }
                    
                }
            }            
        }
      

        // Example: a non-player node with 3 lines moves commentIndex 0→1→2 on successive calls,
        // and the next call follows comment[0].outNode.
        if (!nodeData.isPlayer && nodeData.comments.Length != 0) //if the current node is not player's and comments are more than one, do not connect with another node.
        {
            //! Go to the next index
            if (nodeData.commentIndex != nodeData.comments.Length - 1)
            {
                nodeData.commentIndex++;
                if (OnNodeChange != null)
                {
                    OnNodeChange(nodeData);
                }
                return nodeData;
            }

            NodeData nd;
           
            // A new NodeData starts at commentIndex 0, so the next node begins from its first
            // line.
            currentPlayerStep = currentPlayerStep.comment[0].outNode;
            nd = GetNodeDataForPlayer(currentPlayerStep);

            nodeData = nd;

            if (OnNodeChange != null)
            {
                OnNodeChange(nodeData);
            }
            return nd;

        }
        else
        {
            NodeData nd;
            // commentIndex picks which reply's link to follow, so a caller offering choices sets
            // it before calling.
            currentPlayerStep = currentPlayerStep.comment[nodeData.commentIndex].outNode;
            nd = GetNodeDataForPlayer(currentPlayerStep);

            nodeData = nd;

            if (OnNodeChange != null)
            {
                OnNodeChange(nodeData);
            }
            return nd;
        }

    }


    /// <summary>
    /// Runs the same end tests as Next without firing OnEnd or changing any state, so a caller can
    /// ask whether the next Next call will finish the dialogue.
    /// </summary>
    public static bool CheckIsFinalNodeOfDiag()
    {
        if (!isActive)
        {
            Debug.LogError("A dialogue doesn't begin!");
            return false;
        }

        int refId = 0;
        if (currentPlayerStep != null)
        {
            refId = currentPlayerStep.comment.IndexOf(nodeData.creferences[nodeData.commentIndex]);
        }


        // 현재 할당된 key가 마지막 list의 데이터인 경우, string이 출력되지 않음
        if (currentPlayerStep != null)
        {
            if (currentPlayerStep.isPlayer)
            {
                if (currentPlayerStep.comment[refId].outNode == null)
                    return true;
            }

            else
            {
                if (currentPlayerStep.comment[0].outNode == null)
                {
                    if (nodeData.commentIndex == nodeData.comments.Length - 1)
                    {                        
                        return true;
                    }

                }
            }
        }


        return false;
    }



    /// <summary>
    /// Loads and links the named dialogue, finds the start node, activates the session and
    /// announces the first node.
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
        _diagName = diagName;

        if (nodeData != null)
        {
            Debug.LogError("You forgot to call 'EndDialogue()' on last conversation!");
            return null;
        }

        int start = -1;

        // Matches on node ID (startPoint), not on list position; the first match is used.
        for (int i = 0; i < _diagNodes.Count; i++)
        {
            if (startPoint == _diagNodes[i].ID)
            {
                start = i;
                break;
            }
        }

        if (start == -1)
        {
            Debug.LogError("Start point not found! Check your IDs!");
            return null;
        }

        // isActive must be true before OnNodeChange runs, so listeners can call Next or SetNode
        // from inside the event.
        isActive = true;
        currentPlayerStep = _diagNodes[start];
        nodeData = GetNodeDataForPlayer(currentPlayerStep);
        if (OnNodeChange != null)
        {
            OnNodeChange(nodeData);
        }
        return nodeData;
    }

    /// <summary>
    /// Fires OnEnd with the last snapshot before clearing it. Listeners can get OnEnd from both
    /// Next and this method for the same conversation.
    /// </summary>
    public static void EndDialogue()
    {
        if (OnEnd != null)
        {
            OnEnd(nodeData);
        }
        ClearDiagNode();
        _diagNodeCount = 0;
        nodeData = null;
        isActive = false;
        currentPlayerStep = null;
    }

    /// <summary>
    /// Walks the list from the last slot to the first, setting each slot to null so the list no
    /// longer holds the loaded nodes.
    /// </summary>
    private static void ClearDiagNode()
    {
        if (_diagNodes == null)
        {
            return;
        }
        int n = _diagNodes.Count;
        while (n > 0)
        {
            n--;
            DialogueNode target = _diagNodes[n];
            _diagNodes[n] = null;
            _diagNodes.Remove(target);
        }
    }

    /// <summary>
    /// Jumps to the node with the given ID and restarts it at its first line. The loop does not
    /// break, so if two nodes share an ID the last one wins.
    /// </summary>
    public static NodeData SetNode(int id)
    {
        if (!isActive)
        {
            Debug.LogError("You must call the 'BeginDialogue()' method before calling this method!");
            return null;
        }

        bool found = false;
        for (int i = 0; i < _diagNodes.Count; i++)
        {
            if (_diagNodes[i].ID == id)
            {
                currentPlayerStep = _diagNodes[i];
                found = true;
            }
        }
        if (!found)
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
    /// Turns a node into a NodeData whose arrays (comments, audios, extraData, expressions,
    /// creferences) run parallel to the node's comments, one entry per line in the same order.
    /// </summary>
    private static NodeData GetNodeDataForPlayer(DialogueNode diagNode)
    {
        NodeData nd = new NodeData();
        nd.isPlayer = diagNode.isPlayer;
        nd.isRight = diagNode.isRight;
        nd.diagType = diagNode.diagType;
        nd.isInfo = diagNode.isInfo;

        nd.isEnd = false;

        nd.nodeID = diagNode.ID;

        nd.comments = GetOptions(diagNode);

        nd.audios = GetAudios(diagNode);

        List<Comment> coms = new List<Comment>();
        for (int idx = 0; idx < diagNode.comment.Count; idx++)         
        {
            coms.Add(diagNode.comment[idx]);
                        
        }        
        // Holds the node's own Comment objects, not copies; Next and CheckIsFinalNodeOfDiag find
        // them again with IndexOf.
        nd.creferences = coms.ToArray();

        nd.extraData = GetExtraData(diagNode);

        nd.commentIndex = 0;
        nd.actor = diagNode.actor;
        nd.dirty = false;
        // The node's file name is exposed as sprite; NodeData.fileName is left unset here.
        nd.sprite = diagNode.fileName;
        nd.extraImage = diagNode.extraImage;
        nd.expressions = GetPlayerExpressions(diagNode);
        return nd;
    }

    private static string[] GetOptions(DialogueNode diagNode)
    {
        List<string> l = new List<string>();
        if (diagNode == null)
        {
            return l.ToArray();
        }
        for (int i = 0; i < diagNode.comment.Count; i++)
        {
            l.Add(diagNode.comment[i].text);
        }
        return l.ToArray();
    }


    private static string[] GetAudios(DialogueNode diagNode)
    {
        List<string> l = new List<string>();
        if (diagNode == null)
        {
            return l.ToArray();
        }
        for (int i = 0; i < diagNode.comment.Count; i++)
        {
            l.Add(diagNode.comment[i].audios);
        }

        return l.ToArray();
    }

    private static string[] GetExtraData(DialogueNode diagNode)
    {
        List<string> l = new List<string>();
        if (diagNode == null)
        {
            return l.ToArray();
        }
        for (int i = 0; i < diagNode.comment.Count; i++)
        {
            // An empty extraData becomes string.Empty, so every index still lines up with the
            // comments array.
            if (diagNode.comment[i].extraData.Length > 0)
            {
                l.Add(diagNode.comment[i].extraData);
            }
            else
            {
                l.Add(string.Empty);
            }
        }
        return l.ToArray();
    }

    private static string[] GetPlayerExpressions(DialogueNode diagNode)
    {
        List<string> l = new List<string>();
        foreach(Comment c in diagNode.comment)
        {
            l.Add(c.expression);
        }
        return l.ToArray();
    }

    /// <summary>
    /// Resolves each comment's outNodeIndex into a reference: 0 or more is a list position, -99
    /// points back to the node itself, and any other negative value ends the path.
    /// </summary>
    private static void ConnectNodes()
    {
        for (int i = 0; i < _diagNodes.Count; i++)
        {
            for (int j = 0; j < _diagNodes[i].comment.Count; j++)
            {
                // Records which node owns each comment.
                _diagNodes[i].comment[j].inputSet = _diagNodes[i];

                if (_diagNodes[i].comment[j].outNodeIndex >= 0)
                {
                    // Example: outNodeIndex 2 links to _diagNodes[2], the third node loaded,
                    // whatever its ID is.
                    _diagNodes[i].comment[j].outNode = _diagNodes[_diagNodes[i].comment[j].outNodeIndex];
                }
                else if(_diagNodes[i].comment[j].outNodeIndex == -99) //loop
                {
                    _diagNodes[i].comment[j].outNode = _diagNodes[i];
                }
                else //final
                {
                    _diagNodes[i].comment[j].outNode = null;
                }
            }
        }
    }

    /// <summary>
    /// Per-step view of a node given to listeners; index i of each array describes the node's i-th
    /// line.
    /// </summary>
    public class NodeData
    {
        public bool isPlayer;
        public DiagType diagType;
        public bool isRight;
        public bool isInfo;

        public bool isEnd;

        public int nodeID;

        public string actor;

        public string sprite;

        public string fileName;

        public string[] comments;

        public string extraImage; //배경
        
        public Comment[] creferences;

        public string[] extraData;

        public string[] audios;
        
        public string[] expressions;

        public int commentIndex;

        public bool dirty;
        /// <summary>
        /// Defaults describe an empty player node at its first line.
        /// </summary>
        public NodeData()
        {
            diagType = DiagType.PORTRAIT;
            isPlayer = true;
            isRight = false;
            isInfo = false;
            isEnd = false;
            nodeID = -1;
            commentIndex = 0;
        }

        /// <summary>
        /// Copies array references, so the copy shares arrays with the source; creferences is not
        /// copied and stays null.
        /// </summary>
        public NodeData(NodeData nd)
        {
            diagType = nd.diagType;
            isPlayer = nd.isPlayer;
            isRight = nd.isRight;
            isInfo = nd.isInfo;
            isEnd = nd.isEnd;
            nodeID = nd.nodeID;
            actor = nd.actor;
            sprite = nd.sprite;
            fileName = nd.fileName;
            comments = nd.comments;
            extraData = nd.extraData;
            extraImage = nd.extraImage;
            audios = nd.audios;
            expressions = nd.expressions;
            commentIndex = nd.commentIndex;
            dirty = nd.dirty;
        }
    }

    /// <summary>
    /// One speaker turn in the dialogue graph: who speaks, how it is shown, and its list of lines.
    /// </summary>
    public class DialogueNode
    {
        public List<Comment> comment;

        public int ID;

        public string actor;

        public DiagType diagType;
        
        public bool isPlayer;

        public bool isRight;

        public bool isInfo;

        public string extraImage; //배경

        public string fileName;

        public DialogueNode()
        {
            comment = new List<Comment>();

        }

        /// <summary>
        /// Pre-fills comSize blank comments.
        /// </summary>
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
        /// A null argument returns early and leaves the comment list null. Otherwise the new list
        /// holds the same Comment objects as the source.
        /// </summary>
        public DialogueNode(DialogueNode n)
        {
            if (n == null)
            {
                return;
            }
            ID = n.ID;
            actor = n.actor;
            diagType = n.diagType;
            isPlayer = n.isPlayer;
            isRight = n.isRight;
            fileName = n.fileName;
            extraImage = n.extraImage;

            comment = new List<Comment>();
            foreach (Comment c in n.comment)
            {                
                comment.Add(c);
            }
        }
    }

    /// <summary>
    /// One line or reply: its text and data, plus the node that owns it (inputSet) and the node it
    /// leads to (outNode).
    /// </summary>
    public class Comment
    {
        public string text;
        public string extraData;

        public DialogueNode inputSet;
        public DialogueNode outNode;
        /// <summary>
        /// Left at 0, ConnectNodes links the comment to the first loaded node.
        /// </summary>
        public int outNodeIndex = 0;
        public string expression;
        public string audios;

        public Comment()
        {
            text = "";
            extraData = "";
            outNode = null;
        }

        /// <summary>
        /// Fills placeholder text for a new comment owned by the given node.
        /// </summary>
        public Comment(DialogueNode id)
        {
            outNode = null;

            inputSet = id;
            text = "Comment...";
            extraData = "ExtraData...";
        }

        public Comment(Comment c)
        {
            if (c == null)
            {
                return;
            }
            text = c.text;
            extraData = c.extraData;
            expression = c.expression;
            audios = c.audios;
            inputSet = c.inputSet;
            outNode = c.outNode;
        }
    }

    /// <summary>
    /// Signature shared by OnNodeChange and OnEnd.
    /// </summary>
    public delegate void NodeChange(NodeData data);
}
