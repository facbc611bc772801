// Stand-in for the Kinect interface client (BBBInterface), not the real one: the real client talks to a
// body-tracking program and a Kinect. Here the body data are fields that the example sets from its input
// script; the calls to the interface are recorded and printed as the interface would log them.
using System.Collections.Generic;
using UnityEngine;

namespace BBBInterface
{
    public class Block
    {
        public Vector3 RealWorldPositon;
        public int NumStacked = 1;
    }

    public class ColourProfile
    {
        public Color colour;
        public float maxDistance;
        internal Client client;

        public ColourProfile(Color colour) { this.colour = colour; }

        public List<Block> GetP1DetectedBlocks() { return client == null ? new List<Block>() : client.DetectedBlocks(1, colour); }
        public List<Block> GetP2DetectedBlocks() { return client == null ? new List<Block>() : client.DetectedBlocks(2, colour); }
    }

    public class Client : MonoBehaviour
    {
        public delegate void PlayerLostHandler();
        public event PlayerLostHandler HandleP1Lost;
        public event PlayerLostHandler HandleP2Lost;

        public bool InterfaceConnected;
        public int NumPlayers = 1;
        public GameObject PlayerIDView;

        public bool P1Found, P2Found;
        public int P1ProfileID, P2ProfileID;
        public bool P1RightHandDominant = true, P2RightHandDominant = true;

        // screen positions
        public Vector2 P1LHand, P1RHand, P1LShoulder, P1RShoulder;
        public Vector2 P2LHand, P2RHand, P2LShoulder, P2RShoulder;
        // real world positions (metres)
        public Vector3 P1AbsLHand, P1AbsRHand, P1AbsLShoulder, P1AbsRShoulder, P1AbsMidSpine, P1AbsBaseSpine;
        public Vector3 P2AbsLHand, P2AbsRHand, P2AbsLShoulder, P2AbsRShoulder, P2AbsMidSpine, P2AbsBaseSpine;
        // angles and reach
        public float P1LLean, P1RLean, P1LReach, P1RReach;
        public float P1LShoulderFlexion, P1RShoulderFlexion, P1LShoulderAbduction, P1RShoulderAbduction;
        public float P1LElbowFlexionExtension, P1RElbowFlexionExtension;
        public float P2LLean, P2RLean, P2LReach, P2RReach;
        public float P2LShoulderFlexion, P2RShoulderFlexion, P2LShoulderAbduction, P2RShoulderAbduction;
        public float P2LElbowFlexionExtension, P2RElbowFlexionExtension;
        // the player's maxima
        public float P1LeanLMax, P1LeanRMax, P1ReachLMax, P1ReachRMax;
        public float P1ShoulderFlexionLMax, P1ShoulderFlexionRMax, P1ShoulderAbductionLMax, P1ShoulderAbductionRMax;
        public float P1ElbowExtensionLMax, P1ElbowExtensionRMax;
        public float P2LeanLMax, P2LeanRMax, P2ReachLMax, P2ReachRMax;
        public float P2ShoulderFlexionLMax, P2ShoulderFlexionRMax, P2ShoulderAbductionLMax, P2ShoulderAbductionRMax;
        public float P2ElbowExtensionLMax, P2ElbowExtensionRMax;

        // settings sent to the interface
        public bool EnableHandP1, EnableHandP2, EnableShoulderP1, EnableShoulderP2, EnableSpineP1, EnableSpineP2;
        public bool EnableReachP1, EnableReachP2, EnableLeanP1, EnableLeanP2;
        public bool EnableShoulderFlexionP1, EnableShoulderFlexionP2, EnableShoulderAbductionP1, EnableShoulderAbductionP2;
        public bool EnableElbowFlexionExtensionP1, EnableElbowFlexionExtensionP2;
        public bool EnableColourTracking, EnableBlockDetection;
        public float BlobDistanceFromBody, BlobDistanceFromShoulder;

        public readonly List<ColourProfile> ColourProfiles = new List<ColourProfile>();
        /// <summary>The blocks that the camera sees, per player (1, 2), with their colour.</summary>
        public readonly List<KeyValuePair<Color, Block>>[] Blocks = { null, new List<KeyValuePair<Color, Block>>(), new List<KeyValuePair<Color, Block>>() };
        public int SettingsSent;
        public string GamePlay = "none";

        bool p1WasFound, p2WasFound;

        void Update()
        {
            if (p1WasFound && !P1Found && HandleP1Lost != null) HandleP1Lost();
            if (p2WasFound && !P2Found && HandleP2Lost != null) HandleP2Lost();
            p1WasFound = P1Found;
            p2WasFound = P2Found;
        }

        public bool IsInterfaceConnected() { return InterfaceConnected; }

        void Log(string line) { Engine.Print("Interface: " + line); }

        public void SendSettings()
        {
            SettingsSent++;
            Log(string.Format("settings sent (players {0}, reach P1 {1}, spine P1 {2}, elbow P1 {3}, lean P1 {4}, hand P2 {5})",
                NumPlayers, EnableReachP1, EnableSpineP1, EnableElbowFlexionExtensionP1, EnableLeanP1, EnableHandP2));
        }

        public void StartGamePlay() { GamePlay = "started"; Log("game play started"); }
        public void PauseGamePlay() { GamePlay = "paused"; Log("game play paused"); }
        public void ResumeGamePlay() { GamePlay = "resumed"; Log("game play resumed"); }
        public void EndGamePlay() { GamePlay = "ended"; Log("game play ended"); }
        public void NumberOfCoinsP1Collected(int coins) { Log("P1 collected " + coins + " coins"); }
        public void NumberOfCoinsP2Collected(int coins) { Log("P2 collected " + coins + " coins"); }

        public void AddColourProfile(ColourProfile profile) { profile.client = this; ColourProfiles.Add(profile); }
        public void InitializeColourDetection() { Log("colour detection initialized with " + ColourProfiles.Count + " profiles"); }

        internal List<Block> DetectedBlocks(int player, Color colour)
        {
            List<Block> l = new List<Block>();
            foreach (KeyValuePair<Color, Block> b in Blocks[player]) if (b.Key == colour) l.Add(b.Value);
            return l;
        }
    }
}
