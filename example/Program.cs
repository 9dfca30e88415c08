// El arranque: hace la parte del anfitrión (Unity) y nada más: las escenas, el bucle de frames y la
// entrada escrita en la entrada estándar, una línea por frame.
using System;
using UnityEngine;

Host.Start();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Host.Type(line);
}
