/// <summary>
/// Value node with no flow links that exposes six timing values from UnityEngine.Time as outputs.
/// GetOutputValue refreshes all six from the current frame on every request. It then lets the base
/// class return the one at the given index, so a reader never gets a snapshot left over from an
/// earlier request.
/// </summary>
[System.Serializable]
public class SeqAct_TimeValues : SequenceAction
{
	public SeqAct_TimeValues() 
	{
		this.classType = "SeqAct_TimeValues";
		this.type = "TimeValues";
		this.category = "Internal Variables";
	}

	public override void SetupNode() 
	{
		this.numInputs = 0;
		this.numOutputs = 0;
		this.SetDefaultLinkColours();
		
		this.ResizeOutputArgArray(6);
		this.outputArgs[0].name = "deltaTime";
		this.outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;
		
		this.outputArgs[1].name = "fixedDeltaTime";
		this.outputArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		
		this.outputArgs[2].name = "time";
		this.outputArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		
		this.outputArgs[3].name = "realTimeSinceStartup";
		this.outputArgs[3].attributeType = ObjectAttribute.Type.FLOAT;
		
		this.outputArgs[4].name = "frameCount";
		this.outputArgs[4].attributeType = ObjectAttribute.Type.FLOAT;
		
		this.outputArgs[5].name = "timeScale";
		this.outputArgs[5].attributeType = ObjectAttribute.Type.FLOAT;
	}
	
	public override object GetOutputValue(int index)
	{
		// All six slots are rewritten even when a single index is asked for; a request for index 2
		// also refreshes deltaTime and the rest.
		this.outputArgs[0].value = UnityEngine.Time.deltaTime;
		this.outputArgs[1].value = UnityEngine.Time.fixedDeltaTime;
		this.outputArgs[2].value = UnityEngine.Time.time;
		this.outputArgs[3].value = UnityEngine.Time.realtimeSinceStartup;
		this.outputArgs[4].value = UnityEngine.Time.frameCount;
		this.outputArgs[5].value = UnityEngine.Time.timeScale;
		
		return base.GetOutputValue(index);
	}
}
