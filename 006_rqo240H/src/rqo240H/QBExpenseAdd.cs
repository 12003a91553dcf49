using System;
using evdefen.ado;
using System.Data.Common;
using evdefen.util;
using evdefen.client.api;
using evdefen.plugins.shared;
using evdefen.plugins.qbxml240;

using System.Runtime.CompilerServices;

namespace rqo240H
{
using Ro=QN;
using lVc=grj;
using Guh=rq;
using Bo=tV;
using Bj=Pd;
using Gqi=rqF;
using Bqa=rqL;
using GqR=rqI;
using Goh=rSF;
using lVn=Bgn;
using lVj=Bgj;
using Wlc=gJh;
using qB=hl;
using Wii=dDQ;



	

 
 

	}
