/*
 * Shows a test window whose only content is a web browser control filling the client area, loaded
 * with a page built in memory. The constructor creates the controls, then gives the browser the
 * text from getSource. getSource joins the string in Form1.TextStringCompiled to a fixed tail of
 * script and closing tags. That tail parses the level, links objects, renders the grid and handles
 * keys, so it depends on the prefix to supply what it uses, such as data, InitWorld, firsttime and
 * the document-level symbol lists.
 */
using System;
using System.Windows.Forms;

namespace SKL
{
	public partial class Test : Form
	{
		/// <summary>
		/// Form1.TextStringCompiled is read here, at construction, so the page reflects the value
		/// it holds at that moment.
		/// </summary>
		public Test()
		{
			InitializeComponent();
			// This must follow InitializeComponent, which is where webBrowser1 is created; before
			// that call the field is null and this assignment would throw a
			// NullReferenceException.
			webBrowser1.DocumentText = getSource();
		}

		/// <summary>
		/// InitializeComponent attaches this to the Load event, but the body is empty, so all page
		/// setup happens in the constructor.
		/// </summary>
		private void Test_Load(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Returns a whole HTML document as one string. The tail script splits the level text in
		/// data on x. ScreenHeight is the number of pieces minus one, so "abcxdefx" gives three
		/// pieces and a height of two. ScreenWidth is the length of the sixth piece minus one, so
		/// the text must split into at least six pieces. Each cell symbol becomes an entity through
		/// CreateObjectFromSymbol; when no symbol list matches, it becomes a plain icon, with a
		/// space turned into &amp;nbsp;. DisplayWorld does nothing while LoadingLevel is true;
		/// otherwise it joins the cell icons row by row with &lt;br&gt;.
		/// </summary>
		public static string getSource()
		{
			// The verbatim literal opens with a quote and a semicolon, which close a statement the
			// prefix must leave open. Each doubled quote becomes one double quote in the script,
			// so edits must keep them doubled. FindLinkBlock looks for a partner whose type equals
			// the object's linktype, first along the same row and then, if none is found there,
			// along the same column. LinkObjects skips the pair when both are already linked.
			// FindStrayBlocks then retries every still-unlinked linkable object against the whole
			// grid. For keys, the arrows send l, u, r and d to the player, R sends x, space lays
			// an explosive and N calls NextLevel.
			return Form1.TextStringCompiled + @""";
		var lines = data.split(""x"");
 		
 		document.ScreenWidth=lines[5].length-1;
 		document.ScreenHeight=lines.length-1;
 		InitWorld();
 		document.LoadingLevel=false;
 		
 		for (var yn = 0; yn < document.ScreenHeight; yn++)
 		{
 			for (var xn = 0; xn < document.ScreenWidth; xn++)
 			{
 				var obj = CreateObjectFromSymbol(lines[yn][xn]);
 				if (obj)
 				{
 					MoveObject(obj,xn,yn);
 					
 					if (obj.linkable)
 					{
 						var link = FindLinkBlock(obj,xn,yn);
 						if (link!=-1)
 						{
 							LinkObjects(obj,link);
 						}
 					}
 				}
 				else
 				{
 					if (lines[yn][xn]!=undefined)
 					document.WorldArrayX[xn][yn].icon=ConvertSpaceToNBSP(lines[yn][xn]);
 				}
 				
 			}
 		}
 		FindStrayBlocks();
 		if (firsttime)
 		{
 			Display_Refresh();
 		}
 }
 
 function LinkObjects(a,b)
 {
 	if (!((a.linked)&&(b.linked)))
 	{
 		a.link=b;
 		b.link=a;
 		a.linked=true;
 		b.linked=true;
 	
 		Debug_WriteConsole(""Linked: ""+a.type+"" (""+a.x+"",""+a.y+"") with ""+b.type+"" (""+b.x+"",""+b.y+"") "" );
 	}
 }
 
 function FindLinkBlock(obj,x,y)
 {
 	var linkObject = -1;
 	
 	for (j=0;j<document.WorldArrayX.length;j++)
 	{
 		a = document.WorldArrayX[j][y].array;
 		for (xn=0;xn<a.length;xn++)
 		{
 			xobj = a[xn];
 			if (xobj.id!=obj.id)
 			{
 				if (xobj.linkable==true)
 				{
 					Debug_WriteConsole(""Checking (""+obj.type+"")[""+obj.x+"",""+obj.y+""] Wanting {""+obj.linktype+""} against (""+xobj.type+"")[""+xobj.x+"",""+xobj.y+""] Wanting {""+xobj.linktype+""}"");
 					if (xobj.type==obj.linktype)
 					{
 						linkObject=xobj;
 						break;
 					}
 				}
 				if (linkObject!=-1)
 				break;
 			}
 		}
 	}
 		
 	if (linkObject==-1)
 		for (j=0;j<document.WorldArrayX[x].length;j++)
 		{
 			a = document.WorldArrayX[x][j].array;
 			for (yn=0;yn<a.length;yn++)
 			{
 				xobj = a[yn];
 				if (xobj.id!=obj.id)
 				{
 					if (xobj.linkable==true)
 					{
 						Debug_WriteConsole(""Checking ""+Debug_getObjInfo(obj)+"" Wanting {""+obj.linktype+""} against ""+Debug_getObjInfo(obj)+"" Wanting {""+xobj.linktype+""}"");
 						if (xobj.type==obj.linktype)
 						{
 							linkObject=xobj;
 							break;
 						}
 					}
 					if (linkObject!=-1)
 					break;
 				}
 			}
 		}
 		
 	return linkObject;
 }
 
 function Debug_getObjInfo(obj)
 {
 	return ""[(""+obj.type+"")""+obj.x+"",""+obj.y+""]"";
 }
 
 function FindStrayBlocks()
 {
 	for (var yn = 0; yn < document.ScreenHeight; yn++)
 	{
 		for (var xn = 0; xn < document.ScreenWidth; xn++)
 		{
 			var item=isLinkableAndUnlinked(xn,yn);
 			if (item!=-1)
 			{		
 				item = document.WorldArrayX[xn][yn].array[item];
 				TryLinkStrayBlocks(item);
 			}
 		}
 	}
 }
 
 function TryLinkStrayBlocks(obj)
 {
 	for (var yn = 0; yn < document.ScreenHeight; yn++)
 	{
 		for (var xn = 0; xn < document.ScreenWidth; xn++)
 		{
 			a = document.WorldArrayX[xn][yn].array;
 			for (i=0;i<a.length;i++)
 			{
 				xobj = a[i];
 				if (xobj.id!=obj.id)
 				{
 					if (xobj.linkable==true)
 					{
 						if (xobj.linked==false)
 						{
 							Debug_WriteConsole(""Found Stray Unlinked Block: ""+Debug_getObjInfo(obj));
 							if (xobj.type==obj.linktype)
 							{
 								//link them
 								LinkObjects(obj,xobj);
 							}
 						}
 					}
 				}
 			}
 		}
 	}
 }
 
 function isLinkableAndUnlinked(x,y)
 {	
 	for (i=0;i<document.WorldArrayX[x][y].array.length;i++)
 	{
 		object = document.WorldArrayX[x][y].array[i];
 		if (object.linkable)
 		{
 			if (!object.linked)
 			{
 			//Debug_WriteConsole(""Bumped Into: type: ""+ object.type +"" | x: ""+ object.x +"" | y: ""+ object.y +"" | mobile: ""+ object.mobile +"" | solid: ""+ object.solid );
 				return i;
 			}
 		}
 	}
 	return -1;
 }
 
 function ConvertSpaceToNBSP(char)
 {
 	if (char=="" "")
 	return ""&nbsp;"";
 	return char;
 }
 
 function CreateObjectFromSymbol(symbol)
 {
 
 	if ($.inArray(symbol, document.SymbolList_DestinationBlock)!=-1)
 	{
 		var entity = new Entity_DestinationBlock();
 		entity.registerBlock();
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Player)!=-1) //(symbol==""@"")||(symbol==""☺"")||(symbol==""☻"")
 	{
 		//document.PlayerObject.icon = symbol;
 		return document.PlayerObject;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Wall)!=-1) //(symbol==""█"")||(symbol==""▓"")||(symbol==""▒"")||(symbol==""░"")
 	{
 		var entity = new Entity_Wall();
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Crate)!=-1)
 	{
 		var entity = new Entity_Crate();
 		if (symbol!='#')
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_DeactivatedDestinationBlock)!=-1)
 	{
 		var entity = new Entity_DeactivatedDestinationBlock();
 		if (symbol!='Ø')
 		entity.icon = symbol;
 		entity.registerBlock();
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_TPEntrance)!=-1)
 	{
 		var entity = new Entity_TPEntrance();
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_TPExit)!=-1)
 	{
 		var entity = new Entity_TPExit();
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Door)!=-1)
 	{
 		var entity = new Entity_Door();
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Key)!=-1)
 	{
 		var entity = new Entity_Key();
 		entity.icon = symbol;
 		document.LevelContainsKeys = true;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Gem)!=-1)
 	{
 		var entity = new Entity_Gem();
 		if (symbol!='♦')
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Switch)!=-1)
 	{
 		var entity = new Entity_Switch();
 		entity.icon = symbol;
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Conveyors)!=-1)
 	{
 		var entity = new Entity_Conveyor();
 		entity.icon = symbol;
 		entity.registerBlock();
 		return entity;
 	}
 	else if ($.inArray(symbol, document.SymbolList_Explosives)!=-1)
 	{
 		var entity = new Entity_Bomb_Collect();
 		document.LevelContainsBombs = true;
 		entity.icon = symbol;
 		return entity;
 	}
 	else return false;
 }
 
 
 
 function DisplayWorld()
 {
 	if (!document.LoadingLevel)
 	{
 		document.Display = """";
 		
 		for (var yn = 0; yn < document.ScreenHeight; yn++)
 		{
 			for (var xn = 0; xn < document.ScreenWidth; xn++)
 			{
 				document.Display+=document.WorldArrayX[xn][yn].calcIcon();
 			}
 				document.Display+=""<br>"";
 		}
 		document.getElementById(""div_Display"").innerHTML=document.Display;
 		Victory_Check();
 	}
 }
 
 $(document).keydown(function (e) {
       var keyCode = e.keyCode || e.which,
           keys = {left: 37, up: 38, right: 39, down: 40 , restart: 82 ,plantbomb: 32 , cheat: 78}, $status = $('#status');
 
       switch (keyCode) {
         case keys.left:
 			document.PlayerObject.input('l');
         break;
         case keys.up:
 			document.PlayerObject.input('u');
         break;
         case keys.right:
 			document.PlayerObject.input('r');
         break;
         case keys.down:
 			document.PlayerObject.input('d');
         break;
         case keys.restart:
 			document.PlayerObject.input('x');
         break;
         case keys.cheat:
 			NextLevel();
         break;
         case keys.plantbomb:
 			LayExplosive();
         break;
       }
     });
 </script>
 
 </body>
 </html>";
		}
	}
}
