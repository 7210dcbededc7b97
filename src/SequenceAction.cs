/*
 * Implements a node in a sequence graph. The node holds its argument slots, its port counts and
 * its saved editor position, and draws itself as a box with link ports in an immediate-mode GUI.
 * Render lays out the arguments and port rectangles each frame, and the hit-test and centre
 * methods read those cached rectangles, so before any layout they return -1, false or zero. At run
 * time StartAction resets state and pulls argument values across Argument and Reference links of
 * the parent sequence. UpdateAction calls EndAction once actionComplete is set. Fields marked
 * NonSerialized are runtime and layout state that serialization does not keep.
 */
using UnityEngine;

[System.Serializable]
public class SequenceAction {
   public static bool DEBUG = false;
   public string type = string.Empty; //name of SequenceAction class

   public string category = string.Empty;
   public string name = string.Empty; //set this to unique name

   public int numInputs = 1; //number of input ports
   public int numOutputs = 1; //number of output ports

   /// <summary>
   /// GetInputValues indexes this sequence's sequenceActions and sequenceLinks, so it must be set
   /// before StartAction on any node with linked arguments.
   /// </summary>
   public Sequence parentSequence;
   public SequenceAttribute[] actionArgs = new SequenceAttribute[0];

   /// <summary>
   /// ResizeOutputArgArray keeps this equal to the length of outputArgs, and Clone copies it
   /// separately from the array.
   /// </summary>
   public int numArgOutputs = 0;
   /// <summary>
   /// May stay null until ResizeOutputArgArray creates it; CheckSetup and the hit tests skip it
   /// when null.
   /// </summary>
   public SequenceAttribute[] outputArgs;

   public float renderPosX = 0f; //x and y position to render
   public float renderPosY = 0f; //x and y position to render

   public bool canChangeType = true;
   public bool canBeSelected = true;
   public bool selectedInEditor = false;

   public bool actionDone = false; //Have we finished this action
   public bool locked = false; //When locked it cant be selected

   /// <summary>
   /// SetDefaultLinkColours sizes this to numOutputs, and SequenceLink.SetupRender reads the entry
   /// for a flow link's source port.
   /// </summary>
   public Color[] outputLinkColors; //Color of each of the output links

   //Saved Variables
   public string classType = "SequenceAction";

   //All instance members under here are not to be saved
   [System.NonSerialized]
   protected bool paused = false; //is the action paused
   /// <summary>
   /// UpdateAction checks this before anything else, so setting it makes the next update call
   /// EndAction.
   /// </summary>
   [System.NonSerialized]
   protected bool actionComplete = false; //Is the action complete

   //Rendering
   [System.NonSerialized]
   protected float boxWidth = 80; //width between input and output links
   /// <summary>
   /// RenderLinkBoxes places output ports this far below renderPosY, in unscaled units.
   /// </summary>
   [System.NonSerialized]
   protected float boxHeight = 160; //height between input and output links
   /// <summary>
   /// Screen-space rectangle that argument rows are laid out inside and that IsPointInsideMainBox
   /// and IsMainBoxContainedIn test.
   /// </summary>
   [System.NonSerialized]
   protected UnityEngine.Rect mainBox; //The main box that contains the action
   [System.NonSerialized]
   protected UnityEngine.Rect boundsBox; //The bounds

   /// <summary>
   /// Rebuilt by RenderLinkBoxes already scaled and offset, so point queries against these boxes
   /// must use screen coordinates.
   /// </summary>
   [System.NonSerialized]
   protected UnityEngine.Rect[] inputBoxes; //Boxes used for input links
   [System.NonSerialized]
   protected UnityEngine.Rect[] outputBoxes;//Boxes used for output links

   /// <summary>
   /// Indexed like actionArgs: PointInsideLinkToArg and PointInsideLinkToRef read actionArgs[i] for
   /// box i.
   /// </summary>
   [System.NonSerialized]
   protected UnityEngine.Rect[] argInBoxes;
   [System.NonSerialized]
   protected UnityEngine.Rect[] argOutBoxes;

   [System.NonSerialized]
   protected UnityEngine.Vector2 linkSize = new UnityEngine.Vector2(15, 15); //Size of the link boxes
   [System.NonSerialized]
   protected UnityEngine.Vector2 arglinkSize = new UnityEngine.Vector2(15, 15); //Size of the link boxes

   /// <summary>
   /// Set to Time.time by StartAction.
   /// </summary>
   [System.NonSerialized]
   protected float timeStarted = 0; //Time the action started

   /// <summary>
   /// True from StartAction until EndAction.
   /// </summary>
   [System.NonSerialized]
   private bool runningAction = false;

   [System.NonSerialized]
   protected UnityEngine.Color selectedColor = new UnityEngine.Color(1, 0.75f, 0.25f, 1);
   [System.NonSerialized]
   protected UnityEngine.Color lockedColor = new UnityEngine.Color (1, 0.1f, 0.1f, 0.7f);
   /// <summary>
   /// StartAction turns this green and EndAction magenta.
   /// </summary>
   [System.NonSerialized]
   protected UnityEngine.Color currentActionColor = UnityEngine.Color.cyan;

   //Saved
   public int[] proceedDownLinkNums = new int[1];

   /// <summary>
   /// Reads and writes the serialized renderPosX and renderPosY, so setting Position changes the
   /// saved location.
   /// </summary>
   public UnityEngine.Vector2 Position {
      get{ return new UnityEngine.Vector2(renderPosX, renderPosY);}
      set{ renderPosX = value.x;renderPosY = value.y;}
   }

   /// <summary>
   /// Clone calls this after copying fields, so an override sees the copied port counts. The base
   /// version logs and rebuilds the output link colours.
   /// </summary>
   public virtual void SetupNode() {
      Debug.Log("BASE");
      SetDefaultLinkColours ();
   }

   /// <summary>
   /// Replaces any existing colours with numOutputs white entries; with numOutputs 0 the array is
   /// empty.
   /// </summary>
   public void SetDefaultLinkColours() {
      outputLinkColors = new UnityEngine.Color[numOutputs];
      for (int c = 0; c < numOutputs; c++) {
         outputLinkColors[c] = UnityEngine.Color.white;
      }
   }

   public virtual void Delete() {
   }

   /// <summary>
   /// Flags are reset before GetInputValues, so each run starts incomplete and pulls linked values
   /// fresh.
   /// </summary>
   public virtual void StartAction() {
      timeStarted = Time.time;
      actionComplete = false;
      actionDone = false;
      runningAction = true;
      currentActionColor = Color.green;
      GetInputValues ();
   }

   /// <summary>
   /// Completion is tested before pause, so a paused action whose flag is set still ends rather
   /// than running UpdatePausedAction.
   /// </summary>
   public virtual void UpdateAction() { //Update function called from unity
      if(actionComplete) { //Check if action is complete and if so call EndAction
         EndAction();
         return;
      }
      if(paused) { //Paused
         UpdatePausedAction ();
         return;
      }
   }

   public virtual void LateUpdateAction() {
   }

   public virtual void UpdatePausedAction() {
      //Called every frame while the action is paused
   }

   public virtual void PauseAction() {
      //Function called when sequence is paused
   }

   public virtual void ResumeAction () {
      //Called when the sequence is resumed
   }

   /// <summary>
   /// actionComplete is left set here; CleanUp clears it along with actionDone.
   /// </summary>
   public virtual void EndAction() { //End action and set it to be complete
      actionDone = true;
      runningAction = false;
      currentActionColor = Color.magenta;
   }

   /// <summary>
   /// runningAction and currentActionColor are not reset here.
   /// </summary>
   public virtual void CleanUp() { //Reset action
      actionComplete = false;
      actionDone = false;
   }

   /// <summary>
   /// Expects actionArgs to be non-null with no null elements.
   /// </summary>
   public void VerifyValues() {
      foreach(SequenceAttribute attrib in actionArgs) {
         attrib.GetSavedValue ();
      }
   }

   /// <summary>
   /// An index at or past the end logs an error and yields null instead of a value.
   /// </summary>
   public virtual object GetReferenceValue (int index) {
      if (actionArgs.Length <= index) {
         Debug.LogError ("Attempted to retrieve a reference value outside the range of action args: " + index + " | " + type);
         return null;
      }
      return actionArgs [index].value;
   }

   public virtual object GetOutputValue (int index) {
      if (outputArgs.Length <= index) {
         Debug.LogError ("Attempted to retrieve an output value outside the range of output values: " + index + " | " + type);
         return null;
      }
      return outputArgs [index].value;
   }



   public virtual void RenderBox(UnityEngine.Vector2 offsetPosition, float scale, string[] actionTypeNames) {
   }

   /// <summary>
   /// For each argument with takesInputAction set, every link in the parent sequence is scanned. An
   /// Argument link ending at this node's slot i copies the upstream action's output value. A
   /// Reference link starting at slot i copies the target action's argument value. Matches are
   /// applied in list order, so when several links match the last one wins. Example: an Argument
   /// link from action 2, port 0 to slot 1 sets actionArgs[1].value to
   /// sequenceActions[2].GetOutputValue(0).
   /// </summary>
   protected void GetInputValues() {
      for(int i = 0; i < actionArgs.Length; i++) {
         SequenceAttribute attrib = actionArgs[i];
         if(attrib.takesInputAction) {
            foreach(SequenceLink link in parentSequence.sequenceLinks) {
               // Node identity is checked by comparing the looked-up action with this instance,
               // not by index.
               if(parentSequence.sequenceActions[link.linkTo] == this && link.type == SequenceLink.Type.Argument && 
			    link.linkToIndex == i) {
                  attrib.value = parentSequence.sequenceActions[link.linkFrom].GetOutputValue(link.linkFromIndex);
               } else if(parentSequence.sequenceActions[link.linkFrom] == this && link.type == SequenceLink.Type.Reference &&
			    link.linkFromIndex == i) {
                  attrib.value = parentSequence.sequenceActions[link.linkTo].GetReferenceValue(link.linkToIndex);
               }
            }
         }
      }
   }

   /// <summary>
   /// Not serialized, so after a reload the first Render loads saved values again.
   /// </summary>
   [System.NonSerialized]
   private bool hasBeenSetup = false;
   /// <summary>
   /// Loads the saved value of every input and output argument once per instance.
   /// </summary>
   private void CheckSetup() {
      if(!hasBeenSetup) {
         hasBeenSetup = true;
         if(actionArgs != null) {
            foreach(SequenceAttribute attrib in actionArgs) {
               attrib.GetSavedValue(); 
            }
         }
         if(outputArgs != null) {
            foreach(SequenceAttribute attrib in outputArgs) {
               attrib.GetSavedValue(); 
            }
         }
      }
   }

   /// <summary>
   /// The locked button is drawn first, so the rest of the node draws over it. CheckSetup runs
   /// before any drawing, so fields show loaded values.
   /// </summary>
   public virtual void Render(UnityEngine.Vector2 offsetPosition, float scale, string[] actionTypeNames) {
      if(locked) { //We are locked, make sure no one messes with the values
         UnityEngine.GUI.Button (mainBox, string.Empty, UnityEngine.GUI.skin.GetStyle("Box"));
      }
      CheckSetup ();
      RenderBox (offsetPosition, scale, actionTypeNames);
      RenderArguments (offsetPosition, scale);
      RenderLinkBoxes (offsetPosition, scale);
      RenderOutputArgLinks (offsetPosition, scale);
   }

   public virtual void RenderArguments(UnityEngine.Vector2 offsetPosition, float scale) {
      RenderArguments (0, offsetPosition, scale);
   }
  
   public virtual void RenderArguments(int startIndex, UnityEngine.Vector2 offsetPosition, float scale) {
      if (actionArgs != null) {
         RenderArguments (startIndex, actionArgs.Length, offsetPosition, scale);
      }
   }

   /// <summary>
   /// Sizes grow with scale and are then capped. At scale 1 the top offset is 15, title 14, field
   /// 12 and buffer 3, giving a 29-unit row pitch. At scale 3 the caps give 30, 28, 24 and 6, a
   /// pitch of 58. Row i sits at mainBox.yMin plus the top offset plus i times the pitch, using the
   /// absolute index, so drawing a partial range keeps rows where a full pass would put them.
   /// </summary>
   public virtual void RenderArguments(int startIndex, int endIndexEx, UnityEngine.Vector2 offsetPosition, float scale) {
      if (actionArgs == null) {
         return;
      }
      float argTopOffset = UnityEngine.Mathf.Min (15 * scale, 30);
      float argTitleHeight = UnityEngine.Mathf.Min (28, 14*scale);
      float argHeight = UnityEngine.Mathf.Min (24, 12 * scale);
      float argBuffer = UnityEngine.Mathf.Min (6, 3 * scale);
      float elementWidth = mainBox.width - 4;
      float xOffset = 2;

      for(int i = startIndex; i < endIndexEx; i++) {
         float argTitleOffset = argTopOffset + i*(argTitleHeight + argHeight + argBuffer);
         float heightSum = 0;
         // Vector rows get no label, so heightSum stays 0 and the field starts at the row's title
         // offset.
         if(actionArgs[i].attributeType == ObjectAttribute.Type.VECTOR2 || actionArgs[i].attributeType == ObjectAttribute.Type.VECTOR3) {
            //Dont Display A Label For "Vector"
         } else{            
            UnityEngine.GUI.Label (new UnityEngine.Rect (mainBox.xMin + xOffset, mainBox.yMin + argTitleOffset, elementWidth, 
			    UnityEngine.Mathf.Min (argTitleHeight, argTitleHeight * scale)), actionArgs[i].name);
            heightSum = argTitleHeight;
         }

         actionArgs[i].RenderAppropriate (new UnityEngine.Rect(mainBox.xMin + xOffset, mainBox.yMin + argTitleOffset + heightSum, 
		    elementWidth, UnityEngine.Mathf.Min(argHeight, argHeight * scale)));

         // The row offset is divided by scale before being passed on, so RenderInputArgLink
         // receives it in unscaled units.
         RenderInputArgLink (i, ((argTitleOffset + argTitleHeight) / scale), offsetPosition, scale);
      }
   }

   protected void RenderIntArgAsListBox(float argTopOffset, float argTitleHeight, float argHeight, float argBuffer, float elementWidth, float xOffset, float scale, int i, string[] list) {
   }

   /// <summary>
   /// Ports are spaced evenly across boxWidth with boxDiv = 80 / (count + 1). For example, 3 inputs
   /// give boxDiv 20, so port centres sit at renderPosX + 20, 40 and 60, each box shifted left by
   /// half of linkSize (7.5). Inputs sit one link height above renderPosY, and outputs sit at
   /// renderPosY + boxHeight. The arrays are reallocated only when the port count changes.
   /// </summary>
   public virtual void RenderLinkBoxes (UnityEngine.Vector2 offsetPosition, float scale) {
      float boxDiv = boxWidth / (numInputs + 1);

      //Input Boxes
      if(inputBoxes == null || inputBoxes.Length != numInputs) {
         inputBoxes = new UnityEngine.Rect[numInputs];
      }
      for(int i = 0; i < numInputs; i++) {
         inputBoxes[i] = ChangeRect (new UnityEngine.Rect(renderPosX + boxDiv * (i + 1) - linkSize.x * 0.5f, renderPosY - linkSize.y, linkSize.x, linkSize.y), scale, offsetPosition);

         UnityEngine.GUI.Box (inputBoxes[i], string.Empty);
      }

      //Output Boxes
      boxDiv = boxWidth / (numOutputs + 1);
      if(outputBoxes == null || outputBoxes.Length != numOutputs) {
         outputBoxes = new UnityEngine.Rect[numOutputs];
      }
      for(int i = 0; i < numOutputs; i++) {
         outputBoxes[i] = ChangeRect(new UnityEngine.Rect(renderPosX + boxDiv * (i + 1) - linkSize.x * 0.5f, renderPosY + boxHeight, linkSize.x, linkSize.y),
		    scale, offsetPosition);
         UnityEngine.GUI.Box (outputBoxes[i], string.Empty);
      }
   }

   public virtual void RenderInputArgLink(int argIndex, float yOffset, UnityEngine.Vector2 offsetPosition, float scale) {
   }

   public virtual void RenderOutputArgLinks(UnityEngine.Vector2 offsetPosition, float scale) {
   }

   /// <summary>
   /// Adds the offset before scaling and scales the size too. For example, rect (10, 20, 15, 15)
   /// with offset (5, 5) and scale 2 gives (30, 50, 30, 30).
   /// </summary>
   protected UnityEngine.Rect ChangeRect(UnityEngine.Rect rect, float scale, UnityEngine.Vector2 offsetPosition) {
      return new UnityEngine.Rect ((rect.x + offsetPosition.x) * scale, (rect.y + offsetPosition.y) * scale, rect.width * scale, rect.height * scale);
   }

   public bool IsPointInsideBounds(UnityEngine.Vector2 point) {
      return boundsBox.Contains(point);
   }

   /// <summary>
   /// Returns the first output port whose box holds the point, or -1.
   /// </summary>
   public int PointInsideLinkFrom(UnityEngine.Vector2 point) {
      if(outputBoxes != null) {
         for(int i = 0; i < outputBoxes.Length; i++) {
            if(outputBoxes[i].Contains(point)) {
               return i;
            }
         }
      }
      return -1;
   }

   public int PointInsideLinkTo(UnityEngine.Vector2 point) {
      if(inputBoxes != null) {
         for(int i = 0; i < inputBoxes.Length; i++) {
            if(inputBoxes[i].Contains(point)) {
               return i;
            }
         }
      }
      return -1;
   }

   public int PointInsideLinkFromArg(UnityEngine.Vector2 point) {
      if(argOutBoxes != null) {
         for(int i = 0; i < argOutBoxes.Length; i++) {
            if(argOutBoxes[i].Contains(point)) {
               return i;
            }
         }
      }
      return -1;
   }
   
   /// <summary>
   /// Argument and reference slots share argInBoxes, and isReference decides which of this method
   /// and PointInsideLinkToRef can return a given box.
   /// </summary>
   public int PointInsideLinkToArg(UnityEngine.Vector2 point) {
      if(argInBoxes != null) {
         for(int i = 0; i < argInBoxes.Length; i++) {
            if(argInBoxes[i].Contains(point) && !actionArgs[i].isReference) {
               return i;
            }
         }
      }
      return -1;
   }

   public int PointInsideLinkToRef(UnityEngine.Vector2 point) {
      if(argInBoxes != null) {
         for(int i = 0; i < argInBoxes.Length; i++) {
            if(argInBoxes[i].Contains(point) && actionArgs[i].isReference) {
               return i;
            }
         }
      }
      return -1;
   }

   /// <summary>
   /// boundsBox gates every other test, so a point outside it returns false even if it lies in a
   /// port box.
   /// </summary>
   public bool IsPointInside(UnityEngine.Vector2 point) {
      if(boundsBox.Contains(point)) { //Is the point inside the bounds
         if(mainBox.Contains (point)) { //Is the point inside the main box
            return true;
         }
         
         if(inputBoxes != null) {
            foreach(UnityEngine.Rect link in inputBoxes) {
               if(link.Contains (point)) { //Is the point inside the input boxes
                  return true;
               }
            }
         }

         if(outputBoxes != null) {
            foreach(UnityEngine.Rect link in outputBoxes) {
               if(link.Contains (point)) { //Is the point inside the output boxes
                  return true;
               }
            }
         }

         if(argInBoxes != null) {
            foreach(UnityEngine.Rect arg in argInBoxes) {
               if(arg.Contains (point)) {
                  return true;
               }
            }
         }

         if(argOutBoxes != null) { 
            foreach(UnityEngine.Rect arg in argOutBoxes) {
               if(arg.Contains (point)) {
                  return true;
               }
            }
         }
      }
      return false;
   }

   public bool IsPointInsideMainBox(UnityEngine.Vector2 point) { //Is the point inside the block rect
      if(mainBox.Contains (point)) { //Is the point inside the main box
         return true;
      }
      return false;
   }

   /// <summary>
   /// True only when all four corners of mainBox lie inside the given rectangle.
   /// </summary>
   public virtual bool IsMainBoxContainedIn (UnityEngine.Rect box) {
      return (box.Contains(new UnityEngine.Vector2(mainBox.xMin, mainBox.yMin)) && box.Contains(new UnityEngine.Vector2(mainBox.xMax, mainBox.yMin)) && box.Contains(new UnityEngine.Vector2(mainBox.xMin, mainBox.yMax)) && box.Contains(new UnityEngine.Vector2(mainBox.xMax, mainBox.yMax)));
   }

   /// <summary>
   /// Returns Vector2.zero before layout or for an index past the end, and otherwise returns the
   /// midpoint of the cached box. The three methods below follow the same rule.
   /// </summary>
   public UnityEngine.Vector2 InputCenter(int index) {
      if (inputBoxes == null || index >= inputBoxes.Length) {
         return UnityEngine.Vector2.zero;
      }
      UnityEngine.Rect rect = inputBoxes [index];
      return new UnityEngine.Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
   }

   public UnityEngine.Vector2 OutputCenter(int index) {
      if (outputBoxes == null || index >= outputBoxes.Length) {
         return UnityEngine.Vector2.zero;
      }
      UnityEngine.Rect rect = outputBoxes [index];
      return new UnityEngine.Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
   }

   public UnityEngine.Vector2 InputArgCenter(int index) {
      if (argInBoxes == null || index >= argInBoxes.Length) {
         return UnityEngine.Vector2.zero;
      }
      UnityEngine.Rect rect = argInBoxes [index];
      return new UnityEngine.Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
   }

   public UnityEngine.Vector2 OutputArgCenter(int index) {
      if (argOutBoxes == null || index >= argOutBoxes.Length) {
         return UnityEngine.Vector2.zero;
      }
      UnityEngine.Rect rect = argOutBoxes [index];
      return new UnityEngine.Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
   }

   /// <summary>
   /// A null array is created outright with names from "Arg 1" up. Otherwise the array grows or
   /// shrinks one element at a time at the end, so existing attributes keep their indices. For
   /// example, going from 2 to 4 appends "Arg 3" and "Arg 4". Unlike the output version, this does
   /// not touch any count field.
   /// </summary>
   protected void ResizeArgArray(int newArgLength) {
      if(actionArgs == null) {
         actionArgs = new SequenceAttribute[newArgLength];
         for(int i = 0; i < actionArgs.Length; i++) {
            actionArgs[i] = new SequenceAttribute();
            actionArgs[i].name = "Arg " + (i + 1);
         }
         return;
      }
      int diff = newArgLength - actionArgs.Length;
      while(diff != 0) {
         if(diff > 0) {
            PushArgs(ref actionArgs);
         } else {
            PopArgs(ref actionArgs);
         }
         diff = newArgLength - actionArgs.Length;
      }
   }

   /// <summary>
   /// numArgOutputs is updated first, so it matches the target length even on the null path.
   /// </summary>
   protected void ResizeOutputArgArray(int newArgLength) {
      numArgOutputs = newArgLength;
      if(outputArgs == null) {
         outputArgs = new SequenceAttribute[numArgOutputs];
         for(int i = 0; i < outputArgs.Length; i++) {
            outputArgs[i] = new SequenceAttribute();
            outputArgs[i].name = "Arg " + (i + 1);
         }
         return;
      }
      int diff = newArgLength - outputArgs.Length;
      while(diff != 0) {
         if(diff > 0) {
            PushArgs(ref outputArgs);
         } else {
            PopArgs(ref outputArgs);
         }
         diff = newArgLength - outputArgs.Length;
      }
   }

   /// <summary>
   /// The name comes from the new length, so the element appended at index n is named "Arg n+1".
   /// </summary>
   protected void PushArgs(ref SequenceAttribute[] array) {
      SequenceAttribute[] newArray = new SequenceAttribute[array.Length + 1];
      System.Array.Copy(array, 0, newArray, 0, array.Length);
      newArray[newArray.Length - 1] = new SequenceAttribute();
      newArray[newArray.Length - 1].name = "Arg " + newArray.Length.ToString();
      array = newArray;
   }
   /// <summary>
   /// Drops the last element only.
   /// </summary>
   protected void PopArgs(ref SequenceAttribute[] array) {
      SequenceAttribute[] newArray = new SequenceAttribute[array.Length - 1];
      System.Array.Copy(array, 0, newArray, 0, array.Length - 1);
      array = newArray;
   }

   /// <summary>
   /// The new instance is built from classType and gets deep copies of its argument attributes,
   /// while parentSequence is shared. type, category, name, outputLinkColors, proceedDownLinkNums
   /// and runtime fields are not copied. SetupNode runs last so it works on the copied port counts.
   /// </summary>
   public SequenceAction Clone() {
      // classType must name a type that CreateInstance can resolve with a null assembly name and
      // build without constructor arguments.
      SequenceAction newAction = (SequenceAction)System.Activator.CreateInstance((string)null, classType).Unwrap();
      newAction.parentSequence = parentSequence;

      if(actionArgs != null) {
         newAction.actionArgs = new SequenceAttribute[actionArgs.Length];
         for(int i = 0;i < actionArgs.Length; i++) {
            newAction.actionArgs[i] = actionArgs[i].Clone();
         }
      }
      
      newAction.numInputs = numInputs;
      newAction.numOutputs = numOutputs;

      newAction.numArgOutputs = numArgOutputs;
      if(outputArgs != null) {
         newAction.outputArgs = new SequenceAttribute[outputArgs.Length];
         for(int i = 0;i < outputArgs.Length; i++) {
            newAction.outputArgs[i] = outputArgs[i].Clone();
         }
      }

      newAction.renderPosX = renderPosX;
      newAction.renderPosY = renderPosY;
      newAction.selectedInEditor = selectedInEditor;
      newAction.canChangeType = canChangeType;
      newAction.canBeSelected = canBeSelected;

      newAction.actionDone = actionDone;
      
      newAction.locked = locked;

      newAction.SetupNode();

      return newAction;
   }
}
