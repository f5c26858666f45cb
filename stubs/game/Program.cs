// Stand-in for the New Telrinor game, a Godot engine program that is not rebuilt here: it appends a
// line with its arguments to started.txt in its working directory, so a run can see it was started.
System.IO.File.AppendAllText("started.txt",$"{System.DateTime.Now:s} {string.Join(" ",args)}\n");
