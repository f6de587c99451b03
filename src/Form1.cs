/*
 * Turns the editor's text into a playable page. A click collects the typed lines and builds one
 * HTML document that inlines jQuery and a grid-based puzzle engine written in JavaScript. It
 * appends the level text inside that script, stores the result in a static field and opens a Test
 * window. The form keeps no other state, so each click rebuilds the whole page from the current
 * text.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SKL
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Holds the page from the most recent click; being static, it can be read without a Form1
		/// instance, and each click replaces it whole.
		/// </summary>
		public static string TextStringCompiled;

		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs on the Test button; the page is complete in TextStringCompiled before the Test
		/// window is created.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			// The page text ends with an opened string literal, var data = ", so this level text
			// becomes the start of that JavaScript string.
			string level = "";
			// Each line, including the last, gets the verbatim suffix backslash-r-x, so lines "ab"
			// and "c" give ab\rxc\rx; inside the JavaScript string that suffix reads as a
			// carriage-return escape followed by x. An empty text box yields an empty level.
			foreach (string line in textBox1.Lines)
				level += line + @"\rx";
			// In the script, each grid cell stacks entities and shows the topmost icon, or a
			// non-breaking space when empty. A move steps by an l, u, r or d offset: the edge and
			// walls stop it, a crate is pushed only into a cell with no solid entity, and a door
			// takes a key. Keys, gems and explosives are picked up, a switch activates every
			// deactivated destination, and a linked entrance sends the player to its exit.
			// Conveyors then shift each mobile top entity once. jquery.min.js must be in the
			// application folder, or reading it throws before the field changes.
			TextStringCompiled = @"<html>
<head>
<script>" + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jquery.min.js")) + @"</script>
</head>
<body>
<div id=""div_Display"" style=""font-family:monospace""></div>
<div id=""status""></div>
<script>
document.SymbolList_Player = ['@','☺','☻'];
document.SymbolList_Wall = ['█','▓','▒','░'];
document.SymbolList_Crate = ['#','■'];
document.SymbolList_DestinationBlock = ['.'];
document.SymbolList_DeactivatedDestinationBlock = ['Ø','ø'];
document.SymbolList_TPEntrance = ['O'];
document.SymbolList_TPExit = ['o'];
document.SymbolList_Door = ['+'];
document.SymbolList_Key = ['k'];
document.SymbolList_Gem = ['♦','◊'];
document.SymbolList_Switch = ['_'];
document.SymbolList_Conveyors = ['←','↑','→','↓'];
document.SymbolList_Explosives = ['*'];
document.Directions = {l:[-1,0],u:[0,-1],r:[1,0],d:[0,1]};
document.EntityCount = 0;

function DefineEntity(type,symbols,linktype)
{
	window['Entity_'+type] = function ()
	{
		this.id = document.EntityCount++;
		this.type = type;
		this.icon = symbols[0];
		this.solid = $.inArray(type,['Wall','Crate','Door','Player'])!=-1;
		this.mobile = $.inArray(type,['Crate','Player'])!=-1;
		this.x = -1;
		this.y = -1;
		this.linkable = linktype!=undefined;
		this.linked = false;
		this.link = null;
		this.linktype = linktype;
		this.registerBlock = function ()
		{
			document.Blocks.push(this);
		};
	};
}

DefineEntity('Player',document.SymbolList_Player);
DefineEntity('Wall',document.SymbolList_Wall);
DefineEntity('Crate',document.SymbolList_Crate);
DefineEntity('DestinationBlock',document.SymbolList_DestinationBlock);
DefineEntity('DeactivatedDestinationBlock',document.SymbolList_DeactivatedDestinationBlock);
DefineEntity('TPEntrance',document.SymbolList_TPEntrance,'TPExit');
DefineEntity('TPExit',document.SymbolList_TPExit,'TPEntrance');
DefineEntity('Door',document.SymbolList_Door);
DefineEntity('Key',document.SymbolList_Key);
DefineEntity('Gem',document.SymbolList_Gem);
DefineEntity('Switch',document.SymbolList_Switch);
DefineEntity('Conveyor',document.SymbolList_Conveyors);
DefineEntity('Bomb_Collect',document.SymbolList_Explosives);

document.PlayerObject = new Entity_Player();
document.PlayerObject.input = function (c)
{
	if (c=='x')
	LoadLevel(false);
	else
	{
		MovePlayer(this,document.Directions[c]);
		RunConveyors();
	}
	Display_Refresh();
};

function Cell()
{
	this.array = [];
	this.icon = '&nbsp;';
	this.calcIcon = function ()
	{
		if (this.array.length)
		return this.array[this.array.length-1].icon;
		return this.icon;
	};
}

function InitWorld()
{
	document.WorldArrayX = [];
	for (var xn = 0; xn < document.ScreenWidth; xn++)
	{
		document.WorldArrayX[xn] = [];
		for (var yn = 0; yn < document.ScreenHeight; yn++)
		document.WorldArrayX[xn][yn] = new Cell();
	}
	document.Blocks = [];
	document.LevelContainsKeys = false;
	document.LevelContainsBombs = false;
	document.PlayerObject.keys = 0;
	document.PlayerObject.gems = 0;
	document.PlayerObject.bombs = 0;
}

function GetCell(x,y)
{
	if (x<0||y<0||x>=document.ScreenWidth||y>=document.ScreenHeight)
	return null;
	return document.WorldArrayX[x][y];
}

function FindType(x,y,type)
{
	var cell = GetCell(x,y);
	for (var i=0;cell&&i<cell.array.length;i++)
	if (cell.array[i].type==type)
	return cell.array[i];
	return null;
}

function IsFree(x,y)
{
	var cell = GetCell(x,y);
	for (var i=0;cell&&i<cell.array.length;i++)
	if (cell.array[i].solid)
	return false;
	return cell!=null;
}

function RemoveObject(obj)
{
	var cell = GetCell(obj.x,obj.y);
	if (cell&&$.inArray(obj,cell.array)!=-1)
	cell.array.splice($.inArray(obj,cell.array),1);
}

function MoveObject(obj,x,y)
{
	RemoveObject(obj);
	document.WorldArrayX[x][y].array.push(obj);
	obj.x = x;
	obj.y = y;
}

function MovePlayer(p,d)
{
	var x = p.x+d[0], y = p.y+d[1], obj = FindType(x,y,'Crate');
	if (!GetCell(x,y)||FindType(x,y,'Wall'))
	return;
	if (obj)
	{
		if (!IsFree(x+d[0],y+d[1]))
		return;
		MoveObject(obj,x+d[0],y+d[1]);
	}
	obj = FindType(x,y,'Door');
	if (obj)
	{
		if (!p.keys)
		return;
		p.keys--;
		RemoveObject(obj);
	}
	MoveObject(p,x,y);
	var held = {Key:'keys',Gem:'gems',Bomb_Collect:'bombs'};
	for (var type in held)
	{
		obj = FindType(x,y,type);
		if (obj)
		{
			RemoveObject(obj);
			p[held[type]]++;
		}
	}
	if (FindType(x,y,'Switch'))
	for (var i=0;i<document.Blocks.length;i++)
	{
		obj = document.Blocks[i];
		if (obj.type=='DeactivatedDestinationBlock')
		{
			obj.type = 'DestinationBlock';
			obj.icon = document.SymbolList_DestinationBlock[0];
		}
	}
	obj = FindType(x,y,'TPEntrance');
	if (obj&&obj.linked)
	MoveObject(p,obj.link.x,obj.link.y);
}

function RunConveyors()
{
	var moved = [];
	for (var i=0;i<document.Blocks.length;i++)
	{
		var b = document.Blocks[i], a = GetCell(b.x,b.y).array, obj = a[a.length-1];
		var d = document.Directions['lurd'.charAt($.inArray(b.icon,document.SymbolList_Conveyors))];
		if (b.type=='Conveyor'&&obj.mobile&&$.inArray(obj,moved)==-1&&IsFree(b.x+d[0],b.y+d[1]))
		{
			MoveObject(obj,b.x+d[0],b.y+d[1]);
			moved.push(obj);
		}
	}
}

function LayExplosive()
{
	var p = document.PlayerObject;
	if (p.bombs>0)
	{
		p.bombs--;
		for (var c in document.Directions)
		{
			var wall = FindType(p.x+document.Directions[c][0],p.y+document.Directions[c][1],'Wall');
			if (wall)
			RemoveObject(wall);
		}
	}
	Display_Refresh();
}

function Debug_WriteConsole(text)
{
	if (window.console)
	console.log(text);
}

function Display_Refresh()
{
	var p = document.PlayerObject, status = 'Gems: '+p.gems;
	if (document.LevelContainsKeys)
	status += ' Keys: '+p.keys;
	if (document.LevelContainsBombs)
	status += ' Explosives: '+p.bombs;
	$('#status').html(status);
	DisplayWorld();
}

function Victory_Check()
{
	var destinations = 0;
	for (var i=0;i<document.Blocks.length;i++)
	{
		var b = document.Blocks[i];
		if (b.type=='DeactivatedDestinationBlock'||(b.type=='DestinationBlock'&&!FindType(b.x,b.y,'Crate')))
		return;
		if (b.type=='DestinationBlock')
		destinations++;
	}
	if (destinations>0)
	NextLevel();
}

function NextLevel()
{
	LoadLevel(false);
	DisplayWorld();
	$('#status').html('Level complete');
}

$(function ()
{
	LoadLevel(true);
});

function LoadLevel(firsttime)
{
	var data = """ + level;
			// Show opens the window modeless, so the editor stays usable and each click opens
			// another Test window.
			new Test().Show();
		}
	}
}
