/*
 * Runs a text loop. Each turn settles the host and prints the menu choices, the pause choices, or
 * the current card with its answers and the four slider ratings. It then reads one line and
 * forwards it to the matching menu method, button method or Escape frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The console is the player's screen and hands; the host does the engine's part.
var host = new Host(args.Length > 0 ? args[0] : null);
host.Load(0);
while (true)
{
    host.Settle();
    if (Application.quitCalled) break;
    var m = host.manager;
    bool paused = m != null && m.Pause.activeSelf;
    float Rating(GameObject slider) => slider.GetComponent<Slider>().value;
    Console.WriteLine(m == null ? "play | quit" : paused ? "paused: continue | exit | esc"
        : $"\n{host.Shown(0)}\n  1: {host.Shown(1)}\n  2: {host.Shown(2)}\nmilitary {Rating(m.Mil)} | public opinion {Rating(m.Ppl)}"
          + $" | economy {Rating(m.Eco)} | international opinion {Rating(m.Inter)}\n1 | 2 | esc");
    var line = Console.ReadLine();
    if (line == null) break;
    // Input that matches no case, or does not fit the current state, does nothing, and the prompt
    // is printed again.
    switch (line.Trim())
    {
        case "play" when m == null: host.menu.Play(); break;
        case "quit" when m == null: host.menu.Quit(); break;
        case "1" when m != null && !paused: host.buttons.OnClickChoice1(); break;
        case "2" when m != null && !paused: host.buttons.OnClickChoice2(); break;
        case "continue" when paused: host.buttons.Contin(); break;
        case "exit" when paused: host.buttons.Exit(); break;
        case "esc" when m != null: host.Frame(KeyCode.Escape); break;
    }
}
