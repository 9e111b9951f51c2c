    /*
     * Walks a CharacterController-driven character toward a target point and keeps its walk, run
     * and idle animations in step. SetTargetPoint arms movement. Each Update calls Move, which
     * turns toward the target, steps forward and reports whether it moved, and that result picks
     * the animation. StopMovement, Teleport and arrival within stopDistance all end movement.
     */
    using UnityEngine;
    
    public class CharacterControl : MonoBehaviour {
        public bool move = false;
        public float speed = 0.7f;
        private float stopDistance = 0.1f;
        public bool run = false;
        private Vector3 targetPoint;
        private CharacterController controller;
        private float moveSpeed;
    
        public string idleAnimation;
        public string walkAnimation;
        public string runAnimation;
    
        private string currentAnimation = string.Empty;
    
        void Start () {
            controller = GetComponent<CharacterController>();
        }
        
        void Update () {
            if (Move()) {
                if (run) {
                    Play(runAnimation);
                } else {
                    Play(walkAnimation);
                }
            } else {
                // Only a walk or run animation is replaced by idle, so any other clip started
                // through Play keeps playing.
                if (currentAnimation == walkAnimation || currentAnimation == runAnimation) {
                    Play(idleAnimation);
                }
            }
        }
    
        public void Play(string animationName) {
            // Cross-fading only on a change avoids restarting the same clip every frame.
            if (currentAnimation != animationName) {
                animation.CrossFade(animationName);
                currentAnimation = animationName;
            }
        }
    
        public void Idle() {
            Play(idleAnimation);
        }
    
        public void Teleport(Transform teleportPoint) {
            // Stopping first keeps Update from walking on toward the old target.
            StopMovement();
            transform.position = teleportPoint.position;
            transform.eulerAngles = teleportPoint.eulerAngles;
        }
    
        public void SetTargetPoint(Vector3 newPoint) {
            targetPoint = newPoint;
            move = true;
        }
    
        public void StopMovement() {
            move = false;
            moveSpeed = 0f;
            run = false;
        }
    
        public void LookAtTargetPoint() {
            // Uses the character's own height so it turns only around the vertical axis.
            transform.LookAt(new Vector3(targetPoint.x, transform.position.y, targetPoint.z));
        }
    
        private bool Move() {
            if (!move) {
                return false;
            }
        
            LookAtTargetPoint();
            // Distance is measured in 3D, so the target's y counts toward reaching stopDistance.
            float distance = Vector3.Distance(transform.position, targetPoint);
            if (distance < stopDistance) {
                StopMovement();
                return false;
            }
        
            moveSpeed = Time.deltaTime * speed;
            Vector3 v = transform.TransformDirection(Vector3.forward);
            // The added downward unit keeps the controller pressed toward the ground. With speed
            // 0.7 and a 0.02 s frame, each step is (forward plus down) times 0.014.
            controller.Move((v + new Vector3(0, -1, 0))* moveSpeed);
            
            // Height is clamped so the character never ends a step below y 0.
            if (transform.position.y < 0) {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            }
            
            return true;
        }
    }
