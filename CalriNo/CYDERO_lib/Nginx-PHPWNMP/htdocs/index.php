<?php echo "CalriNo";
