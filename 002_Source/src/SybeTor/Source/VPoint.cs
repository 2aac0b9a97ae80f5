/// <summary>
/// A point for Verlet integration: it stores current and previous positions, and update moves it by
/// their difference, so velocity is implicit. setPos sets both, giving zero velocity; setX and setY
/// move only the current position.
/// </summary>
public class VPoint : NSObject {
	protected float x;
	protected float y;
	protected float oldx;
	protected float oldy;
	
	public float X {
		get { return this.getX(); }
		set { this.setX(value); }
	}
	
	public float Y {
		get { return this.getY(); }
		set { this.setY(value); }
	}
	
	public void setPos(float argX, float argY) {
		this.x = this.oldx = argX;
		this.y = this.oldy = argY;
	}
	
	public void update() {
		float tmpX = this.x;
		float tmpY = this.y;
		this.x += this.x - this.oldx;
		this.y += this.y - this.oldy;
		this.oldx = tmpX;
		this.oldy = tmpY; 
	}
	
	public void applyGravity(float dt) {
		this.y -= 10 * dt;
	}
	
	public void setX(float argX) {
		this.x = argX;
	}
	
	public void setY(float argY) {
		this.y = argY;
	}
	
	public float getX() {
		return this.x;
	}
	
	public float getY() {
		return this.y;
	}	
}
