// Plays the loader's and the game's part: loads the plugin as BepInEx does, makes the game's scene
// and localization, builds a ballista and places an enabled chest on it, and prints what the game
// shows.
using System;
using Mitenor.MultiTargetBallista;
using UnityEngine;

new GameObject("BepInEx").AddComponent<BepinexPlugin>();
ZNetScene scene = new GameObject("_ZNetScene").AddComponent<ZNetScene>();
Console.WriteLine("Language: " + Localization.instance.GetSelectedLanguage());

GameObject ballista = UnityEngine.Object.Instantiate(scene.GetPrefab("piece_turret"), new Vector3(0f, 0f, 5f), Quaternion.identity);
new GameObject("Main Camera").AddComponent<GameCamera>();
Player player = new GameObject("Player").AddComponent<Player>();
player.m_playerID = 1L;

Piece chest = scene.GetPrefab("piece_chest_private").GetComponent<Piece>();
Console.WriteLine("Places a private chest on the ballista: " + player.TryPlacePiece(chest));
Console.WriteLine("Hover: " + ballista.GetComponent<Turret>().GetHoverText());
Console.WriteLine("Uses the ballista, which opens its chest: " + ballista.GetComponent<Turret>().Interact(player, false, false));
Console.WriteLine("Places a second chest on it: " + player.TryPlacePiece(chest));
