// The start: the host's part of running the game (FirstScene builds the first scene and the prefabs, and delivers the player's clicks); the game's own code does the rest.
using System;
using GameServerStandIn;
using MelriRia.Example;
using UnityEngine;

Environment.SetEnvironmentVariable("MELRIRIA_SERVER", new GameServer().Start());
EngineLoop.LogToConsole = false;
FirstScene.Build();
EngineLoop.RunSeconds(3f);
FirstScene.OpenMachine();
MachineGUI gui = FirstScene.MachineGUI();
for (int spin = 1; spin <= 10; spin++)
{
	FirstScene.Spin();
	Console.WriteLine($"spin {spin}: balance {gui.balanceLabel.text}, bet {gui.betLabel.text} x {gui.LineLabel.text} lines, win {gui.winLabel.text}, level {gui.levelLabel.text}");
}
