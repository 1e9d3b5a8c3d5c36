using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace RobotStudio.UI.Modeling
{
}
