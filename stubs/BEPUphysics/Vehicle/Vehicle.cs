// Stands in for BEPUphysics v1's Vehicle: a chassis entity carried on ray-cast wheels. The wheels
// are this stand-in's own code on top of Space.RayCast and impulses on the chassis's Jitter2 body.
using System.Collections.Generic;
using BEPUphysics.Entities;

namespace BEPUphysics.Vehicle
{
    /// <summary>
    /// Adding the vehicle to a space adds its body, and removing it removes the body. In every
    /// step, before the solver, each wheel casts its suspension ray and pushes on the body.
    /// </summary>
    public class Vehicle : ISpaceAttachable
    {
        Entity body;
        List<Wheel> wheels = new List<Wheel>();
        Space space;

        public Vehicle(Entity body)
        {
            this.body = body;
        }

        public Entity Body
        {
            get { return body; }
        }

        public List<Wheel> Wheels
        {
            get { return wheels; }
        }

        public void AddWheel(Wheel wheel)
        {
            wheels.Add(wheel);
            wheel.vehicle = this;
        }

        public void RemoveWheel(Wheel wheel)
        {
            wheels.Remove(wheel);
            wheel.vehicle = null;
        }

        void ISpaceAttachable.OnAdded(Space space)
        {
            this.space = space;
            space.Add(body);
            space.DuringForces += Update;
        }

        void ISpaceAttachable.OnRemoved(Space space)
        {
            space.DuringForces -= Update;
            space.Remove(body);
            this.space = null;
        }

        void Update(float dt)
        {
            bool present = body.Space == space && body.Body != null;
            for (int i = 0; i < wheels.Count; i++)
            {
                wheels[i].Update(dt, present ? space : null);
            }
        }
    }
}
