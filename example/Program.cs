// The game started as the engine would: the levels registered, MainMenu loaded, then one typed command a line.
using System;
using UnityEngine;

Levels.Register();
Application.LoadLevel("MainMenu");
Host.Frame();
string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null) Commands.Run(line);
