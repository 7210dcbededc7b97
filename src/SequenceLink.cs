/*
 * Connects two actions in a parent sequence by action index and port index. SetupRender turns a
 * link into screen endpoints and a colour using the port boxes the actions cached during their
 * last Render. Flow links run from an output port to an input port. Argument links run from an
 * output argument to an input argument. Reference links join two input-argument boxes.
 */
using UnityEngine;

[System.Serializable]
public class SequenceLink {
   public enum Type
   {
      Flow = 0,
      Argument,
      Reference
   }

   public SequenceLink.Type type;

   public Sequence parentSequence;

   public int linkFrom; //SequenceAction index (link originates at)
   public int linkTo; //SequenceAction index (link terminates at)
   public int linkFromIndex; //index of the out port in the linkFrom action
   public int linkToIndex; //index of the in port in the linkTo action
	
	public UnityEngine.Vector2 renderFrom = UnityEngine.Vector2.zero;
	public UnityEngine.Vector2 renderTo = UnityEngine.Vector2.zero;
   public UnityEngine.Color renderColour = UnityEngine.Color.white;

   public static UnityEngine.Color defaultArgLinkColour = new UnityEngine.Color (0,0,1,0.75f); //Blue
   public static UnityEngine.Color defaultRefLinkColour = new UnityEngine.Color (1f, 0.5f, 0.3f, 0.5f); //Orange

	public SequenceLink(int pLinkFrom, int pLinkTo, int pLinkFromIndex, int pLinkToIndex)
	{
		this.linkFrom = pLinkFrom;
		this.linkTo = pLinkTo;
		this.linkFromIndex = pLinkFromIndex;
		this.linkToIndex = pLinkToIndex;
	}

   public void Delete() {
   }

   public void SetupRender () {
		// These range checks only log; the list access below still runs.
		if (linkFrom >= parentSequence.sequenceActions.Count) {
	      	UnityEngine.Debug.Log ("Outside Range: "+linkFrom);
		}
		if (linkTo >= parentSequence.sequenceActions.Count) {
	      	UnityEngine.Debug.Log ("Outside Range: "+linkTo);
		}

		SequenceAction from = parentSequence.sequenceActions [linkFrom];
		SequenceAction to = parentSequence.sequenceActions [linkTo];

		if (type == SequenceLink.Type.Flow) {
			renderFrom = from.OutputCenter (linkFromIndex);
			renderTo = to.InputCenter (linkToIndex);
			// Flow links take the source action's colour for that port, so its outputLinkColors
			// must already cover linkFromIndex.
			renderColour = from.outputLinkColors [linkFromIndex];
		} else if (type == SequenceLink.Type.Argument) {
			renderFrom = from.OutputArgCenter (linkFromIndex);
			renderTo = to.InputArgCenter (linkToIndex);
			renderColour = defaultArgLinkColour;
		} else {
			// A Reference link starts at the source action's input argument box, matching how
			// GetInputValues reads references from slot linkFromIndex.
			renderFrom = from.InputArgCenter (linkFromIndex);
			renderTo = to.InputArgCenter (linkToIndex);
			renderColour = defaultRefLinkColour;
		}
   }
}
