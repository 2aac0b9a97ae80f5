/*
 * Confirmation popup offering retries for one gas bar. clickYes and clickNo pass true or false to
 * the optional result block and then remove the popup, while closeButtonPressed removes it without
 * calling the block. For example, setRetries(3) shows "Get 3 new retries for one gas bar?".
 */
using System;

public class OutOfRetriesPopup : CCLayer {
	protected CCLabelBMFont labelBMText_;
	protected CCLabelBMFont answerYes_;
	protected CCLabelBMFont answerNo_;

    private System.Action<bool> block_;
		
	public void didLoadFromCCB(){
		((CCNode)labelBMText_).setScale(1.0f);
		labelBMText_.setAlignment(UITextAlignment.Center);
		((CCNode)answerYes_).setScale(1.0f);
		((CCNode)answerNo_).setScale(1.0f);
	}

	public void closeButtonPressed() {
		
		this.removeFromParentAndCleanup(true);
	}

    public void clickYes() {
        if(this.block_ != null) {
            this.block_(true);
        }

        this.removeFromParentAndCleanup(true);
    }

    public void clickNo() {
        if(this.block_ != null) {
            this.block_(false);
        }

        this.removeFromParentAndCleanup(true);
    }

    public void setResBlock(System.Action<bool> block) {
        this.block_ = block;
    }

    public void setRetries(int retries) {
        this.labelBMText_.String = NSString.stringWithFormat("Get %d new retries for one gas bar?",new object[]{retries});
    }

    public new static OutOfRetriesPopup node() {
        return (OutOfRetriesPopup) new OutOfRetriesPopup().init();
    }
}
